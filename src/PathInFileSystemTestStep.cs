/*
 * Checks the examcard files on disk to see whether any exported path would be longer than
 * ConfigurationInfo.MaxFilePathLength. It scans every *.examcard file under the hospital directory
 * of the database path, and under each slot directory read from a SOAP-serialized Hashtable. For
 * each file, it rebuilds the export path from the two export locations plus the file's path,
 * starting at the scanned directory's name. Paths that are too long are listed in a
 * default-database section and a slot section. If the global export location is empty, the step
 * stops with UnableToRun.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Soap;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    public class PathInFileSystemTestStep : TestSteps
    {
        #region fields
        /// <summary>
        /// This is appended after ConfigurationInfo.exportLocation when the export path of each
        /// file is built.
        /// </summary>
        private string exportLocation = "";
        private string databasePath = "";
        /// <summary>
        /// This is the path of the SOAP file holding the slot Hashtable that GetSlotNames reads.
        /// </summary>
        private string slotInfoFilePath = "";
        #endregion

        #region ctor
        public PathInFileSystemTestStep(string targetExportLocation, string dbPath, string slotInformationFilePath)
            : base("Longer examcards name", true)
        {
            exportLocation = targetExportLocation;
            databasePath = dbPath;
            slotInfoFilePath = slotInformationFilePath; 
        }
        #endregion

        #region methods
        public override void Execute()
        {
            try
            {
                // This tests the global ConfigurationInfo.exportLocation, not the field. Because
                // of Trim, a value of only whitespace also counts as empty.
                if (!String.IsNullOrEmpty(ConfigurationInfo.exportLocation.Trim()))
                {

                    string path = "";
                    bool hasExamcardsInDatabase = false;
                    path = Path.Combine(databasePath, ConfigurationInfo.HospitalDirectoryName);

                    var lengthyExamcards = new List<string>();
                    lengthyExamcards.AddRange(LengthyNamesInDirectory(path));
                    if (lengthyExamcards.Count > 0)
                    {
                        hasExamcardsInDatabase = true;
                        // The default section is assigned with =, and the slot section is appended
                        // below it.
                        Workaround = TestHelper.DefaultDbIssueHeader;
                        Workaround += String.Join("\n", lengthyExamcards.ToArray());
                        Workaround += "\n\n";
                    }

                    // The list is reused, so slot results are counted separately from the
                    // default-database results above.
                    lengthyExamcards.Clear();
                    // Each slot entry is a directory path that is scanned just like the hospital
                    // directory.
                    foreach (var slot in GetSlotNames(slotInfoFilePath))
                    {
                        lengthyExamcards.AddRange(LengthyNamesInDirectory(slot));
                    }
                    if (lengthyExamcards.Count > 0)
                    {
                        hasExamcardsInDatabase = true;
                        Workaround += TestHelper.SlotDbIssueHeader;
                        Workaround += String.Join("\n", lengthyExamcards.ToArray());
                    }

                    if (hasExamcardsInDatabase)
                    {
                        Suggestions = "Examcards listed in workaround section exceeds Windows file system path limit.\n";
                        Suggestions += "\nRename the examcard or parent folders in Application Software to reduce the path length.";
                        Status = RunStatus.NeedWorkaround;
                    }
                    else
                    {
                        Suggestions = "No workaround required.";
                        Status = RunStatus.Success;
                    }
                }
                else
                {
                    Suggestions = "Export location cannot be empty.";
                    Workaround = "Browse and select an export directory for \"Manual\" upgrade or Select USWU upgrade option.";
                    Status = RunStatus.UnableToRun;
                }
            }
            catch (Exception e)
            {
                Suggestions = TestHelper.GetExceptionWorkaroundMessage(e);
                Status = RunStatus.UnableToRun;
            }
        }

        /// <summary>
        /// Only a successful run replaces Suggestions with the default text plus guidance on path
        /// length. Other statuses keep the messages set in Execute.
        /// </summary>
        public override void SetSuggestions()
        {
            if (Status == RunStatus.Success)
            {
                Suggestions = TestHelper.DefaultSuggestions + "The Examcards Path Length may not exceed 230 characters."
                    +" This also includes the path length of where you will store the export configuration. "
                    + "Therefore for manual upgrade select a location with less length. For uswu the file location is always I: \\uswu\\before\\config\\MR_CONFIG";
            }
        }

        List<string> LengthyNamesInDirectory(string directory)
        {
            var lengthyExamcards = new List<string>();
            // This is the last path segment. Example: "C:\db\Hospital" gives "Hospital".
            string matchString = directory.Substring(directory.LastIndexOf("\\") + 1);
           
            if(Directory.Exists(directory))
            {
                var hospitalDirectory = new DirectoryInfo(directory);

                foreach (var f in hospitalDirectory.GetFiles("*.examcard", SearchOption.AllDirectories))
                {
                    string fullName = f.FullName;
                    // The relative path starts at the first occurrence of that segment name in the
                    // full path. Example: "C:\db\Hospital\F\a.examcard" gives
                    // "Hospital\F\a.examcard". If an earlier part of the path contains the same
                    // text, the cut starts there.
                    string relativePath = fullName.Substring(fullName.IndexOf(matchString));
                    
                    // Path.Combine returns the second argument alone when it is rooted. A rooted
                    // exportLocation therefore replaces the global location in the length that is
                    // measured.
                    if ((Path.Combine(ConfigurationInfo.exportLocation, Path.Combine(exportLocation, relativePath)).Length) > ConfigurationInfo.MaxFilePathLength)
                    {
                        // This swaps the hospital directory plus the GUID folder for the display
                        // folder name, then decodes the path so the reported name is readable.
                        relativePath = relativePath.Replace(ConfigurationInfo.HospitalDirectoryName + "\\" + ConfigurationInfo.OtherFolderGuid, ConfigurationInfo.OtherFolderName);
                        lengthyExamcards.Add(TestHelper.Decode(relativePath));
                    }
                }
            }
            return lengthyExamcards;
        }

        /// <summary>
        /// Entries are read by integer keys from 0 to Count-1, so values stored under other keys
        /// are never read. A key with no value becomes an empty string.
        /// </summary>
        List<string> GetSlotNames(string slotXml)
        {
            List<string> validSlots = new List<string>();
            FileStream fs = null;

            try
            {
                Hashtable slotHashTable = null;
                fs = new FileStream(slotXml, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                SoapFormatter sp = new SoapFormatter();
                slotHashTable = (Hashtable)sp.Deserialize(fs);
                int hashlength = slotHashTable.Count;
                for (int i = 0; i < hashlength; i++)
                {
                    string slotPath = string.Empty;
                    if (slotHashTable[i] != null)
                    {
                        slotPath = slotHashTable[i].ToString().Trim();
                    }

                    int number;
                    string phyName = slotPath.Substring(slotPath.LastIndexOf("\\") + 1);
                    // This skips placeholder entries that end in "\..." or start with "...",
                    // purely numeric entries, and entries whose last segment starts with "Default
                    // Database".
                    if ((false == slotPath.EndsWith(@"\...")) && (false == slotPath.StartsWith("...")) && !Int32.TryParse(slotPath, out number) && !phyName.TrimStart().StartsWith("Default Database"))
                    {
                        validSlots.Add(slotPath);
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The file was opened with FileShare.ReadWrite, and it is closed here whether
                // deserialization succeeds or throws.
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }

            return validSlots;
        }
         #endregion
    }
}
