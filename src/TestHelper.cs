/*
 * Holds process-wide state and helpers for the upgrade checks. Initialize marks the run as a
 * manual upgrade and reads the release, version, level, service level and serial number from the
 * site registry XML into static properties. GetValidScenarios classifies a current release string
 * by prefix and builds the list of test steps that apply for a target release. The static
 * constructor fills the '$' decode table once through the InvalidCharacters setter, and Decode
 * uses that table; GetExceptionWorkaroundMessage and GetViewSpecificLabel format text for the
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    /// <summary>
    /// Helper class for FseUpgradeVerification tool
    /// </summary>
    public class TestHelper
    {
        public const string DefaultDbIssueHeader = "Default Hospital Database issues:\n----------------------------------------------------\n\n";
        public const string SlotDbIssueHeader = "Slot Database issues:\n---------------------------------\n\n";
        /// <summary>
        /// Gets or sets a value indicating whether this instance is manual upgrade.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is manual upgrade; otherwise, <c>false</c>.
        /// </value>
        public static bool IsManualUpgrade
        {
            get;
            set;
        }

        public static string DefaultSuggestions
        {
            get
            {
                return "This tool will check the issues which may cause the upgrade to fail. Result of the test will become visible on the left side. "
                + "In case a check fails, it will be highlighted in red color with a status \"Need Workaround\". When selecting the red field, a workaround text is supplied. Note that the tool itself does not resolve the issues. "
                + "\n\nAfter manual modifications, re - run the check to confirm that the changes have been correctly implemented. \n\n";
            }
        }

        static string workaroundMessageForException = "For Workaround, contact Zentevik Field Service Help Desk.";

        /// <summary>
        /// Static field initializers, including decodedCharacters declared further down, run before
        /// this body, so the table exists when the setter fills it.
        /// </summary>
        static TestHelper()
        {
            InvalidCharacters = new char[] { '/', '\\', ':', '*', '?', '\"', '<', '>', '|', '.' };
        }

        /// <summary>
        /// Sets the release number.
        /// </summary>
        private static void SetReleaseNumber()
        {
            XmlDocument doc = new XmlDocument();
            string releaseNumber = string.Empty;
            int convertedValue = -1;

            if (File.Exists(ConfigurationInfo.RegistryFile))
            {
                doc.Load(ConfigurationInfo.RegistryFile);
                // Each SelectSingleNode assumes that the attribute exists; a missing one returns
                // null, and the InnerText access then throws NullReferenceException.
                XmlNode node = doc.SelectSingleNode("/PersistentDataObject/CHILDREN/PersistentDataObject/Attribute[@Name = 'Release']");
                releaseNumber = node.InnerText;
                // A value that does not parse leaves Release at its previous value (0 at start),
                // while its text still goes into releaseNumber; the same holds for Version, Level
                // and ServiceLevel.
                if (int.TryParse(node.InnerText, out convertedValue))
                {
                    Release = convertedValue;
                }
                node = doc.SelectSingleNode("/PersistentDataObject/CHILDREN/PersistentDataObject/Attribute[@Name = 'Version']");
                releaseNumber = releaseNumber + "." + node.InnerText;
                convertedValue = -1;
                if (int.TryParse(node.InnerText, out convertedValue))
                {
                    Version = convertedValue;
                }
                node = doc.SelectSingleNode("/PersistentDataObject/CHILDREN/PersistentDataObject/Attribute[@Name = 'Level']");
                releaseNumber = releaseNumber + "." + node.InnerText;
                convertedValue = -1;
                if (int.TryParse(node.InnerText, out convertedValue))
                {
                    Level = convertedValue;
                }
                node = doc.SelectSingleNode("/PersistentDataObject/CHILDREN/PersistentDataObject/Attribute[@Name = 'ServiceLevel']");
                releaseNumber = releaseNumber + "." + node.InnerText;
                convertedValue = -1;
                if (int.TryParse(node.InnerText, out convertedValue))
                {
                    ServiceLevel = convertedValue;
                }

                SrnNumber = String.Empty;
                node = doc.SelectSingleNode("/PersistentDataObject/CHILDREN/PersistentDataObject/Attribute[@Name = 'DeviceSerialNumber']");
                // Double quotes are stripped from both ends of the serial number only; any quotes
                // inside it remain.
                SrnNumber = node.InnerText.Trim(new char[] { '"' });
            }
            else
            {
                throw new FileNotFoundException("Unable to get current release information from registry file.\nRegistry file is not present.");
            }

            // Assigned only after every node was read, so a failure above keeps the previous
            // ReleaseNumber.
            ReleaseNumber = releaseNumber;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                // Set before the registry is read, so it stays true even when SetReleaseNumber
                // throws and the exception is passed on.
                IsManualUpgrade = true;
                SetReleaseNumber();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Gets the valid scenarios.
        /// </summary>
        /// <param name="targetRelease">The target release.</param>
        /// <param name="currentRelease">Current Release</param>
        /// <returns></returns>
        public static List<TestSteps> GetValidScenarios(string targetRelease, string currentRelease)
        {
            // The slot file path depends on the scenario and is passed to the slot and file system
            // steps.
            string slotXmlFile = "";
            // Prefix tests overlap, so scenario 4 is computed with !scenario1 and !scenario3 to keep
            // "5.1.531" and "5.1.20" out of the general "5.1" group.
            bool scenario1 = currentRelease.StartsWith("5.3.1") || currentRelease.StartsWith("3.2.531") || currentRelease.StartsWith("6.0.531") || currentRelease.StartsWith("5.1.531");
            bool scenario2 = currentRelease.StartsWith("5.3.0") || currentRelease.StartsWith("3.2.530") || currentRelease.StartsWith("6.0.530");
            bool scenario2A = currentRelease.StartsWith("5.3.0.3");
            bool scenario3 = currentRelease.StartsWith("5.2") || currentRelease.StartsWith("3.2.20") || currentRelease.StartsWith("6.0.1") || currentRelease.StartsWith("5.1.20");
            bool scenario4 = !scenario1 && !scenario3 && (currentRelease.StartsWith("5.1") || currentRelease.StartsWith("3.2.7") || currentRelease.StartsWith("3.2.10") || currentRelease.StartsWith("3.2.12") || currentRelease.StartsWith("4.1.7") || currentRelease.StartsWith("4.1.9") || currentRelease.StartsWith("4.1.12") || currentRelease.StartsWith("6.0.0"));
            bool scenario5 = !scenario4 && !scenario3 && !scenario2 && !scenario1 && (currentRelease.StartsWith("3.") || currentRelease.StartsWith("4."));
            // Unlike the other flags this one uses Contains, so "5.1.9" or "5.1.10" anywhere in
            // the string matches. It is also true for scenarios 1, 2, 2A and 3 and for any release
            // containing "5.4".
            bool scenario7 = (currentRelease.Contains("5.1.9") || currentRelease.Contains("5.1.10")) || scenario3 || scenario2 || scenario2A || scenario1 || currentRelease.Contains("5.4");
            string exportPathOnCurrentSystem = "";

            if (scenario5)
            {
                exportPathOnCurrentSystem = ConfigurationInfo.R4AndEarlierExportLocationFormat;
            }
            else if (scenario4)
            {
                exportPathOnCurrentSystem = ConfigurationInfo.R51ExportLocationFormat;
            }
            else if (scenario3)
            {
                exportPathOnCurrentSystem = ConfigurationInfo.R52ExportLocationFormat;
            }
            else
            {
                exportPathOnCurrentSystem = ConfigurationInfo.R53AndLaterExportLocationFormat;
            }

            // Stays empty for every scenario except 5 and 4; IndexFileTestStep receives it only
            // when isTargetReleaseFiveThree is true, which requires one of those two.
            string currentDBPathOnCurrentSystem = "";
            if (scenario5)
            {
                currentDBPathOnCurrentSystem = ConfigurationInfo.R4DatabaseLocation;
            }
            else if (scenario4)
            {
                currentDBPathOnCurrentSystem = ConfigurationInfo.R51DatabaseLocation;
            }

            if (scenario5)
            {
                slotXmlFile = ConfigurationInfo.R4DatabaseLocation + @"\slotinformation.xml";
            }
            else if (scenario4)
            {
                slotXmlFile = ConfigurationInfo.R51DatabaseLocation + @"\slotinformation.xml";
            }
            else
            {
                slotXmlFile = ConfigurationInfo.SiteLocation + @"\slotinformation.xml";
            }

            bool isCurrentReleaseFour = scenario5 || scenario4;
            bool isCurrentReleaseFive = scenario3;
            bool isTargetReleaseFiveThree = (targetRelease == "5.3.0") && (scenario5 || scenario4);
            bool includeLanguageTranslationTest = (targetRelease == "5.3.0" && (scenario4 || scenario3 || scenario2 || scenario2A)) || (targetRelease == "5.3.1" && (scenario5 || scenario4 || scenario3));
            bool currentSystemContainsEcRill = scenario3 || scenario2;
            bool currentSystemDoesNotContainEcRill = scenario2 && !scenario2A;
            List<TestSteps> validScenarios = new List<TestSteps>();

            // The list order follows the order of these blocks, and the last three steps are added
            // for every release, including ones that match no scenario.
            if (includeLanguageTranslationTest)
            {
                validScenarios.Add(new SlotInfoTestStep(slotXmlFile, targetRelease));
            }
            if (isCurrentReleaseFour || isCurrentReleaseFive)
            {
                validScenarios.Add(new PathInFileSystemTestStep(exportPathOnCurrentSystem, currentDBPathOnCurrentSystem, slotXmlFile));
            }
            if (scenario3)
            {
                validScenarios.Add(new PathTestInDbTestStep(exportPathOnCurrentSystem));
            }
            if (isTargetReleaseFiveThree)
            {

                validScenarios.Add(new IndexFileTestStep(currentDBPathOnCurrentSystem));
            }
            if (currentSystemContainsEcRill)
            {
                validScenarios.Add(new DuplicateEntitiesInDBTestStep());
            }

            if (currentSystemDoesNotContainEcRill)
            {
                validScenarios.Add(new FolderNameSpaceTestStep());
            }

            validScenarios.Add(new InvalidECFolderForCurrentReleaseTestStep(scenario5, scenario4));
            validScenarios.Add(new SimonTestStep(scenario5));
            validScenarios.Add(new RctTestStep(scenario7, currentRelease));
            return validScenarios;
        }

        /// <summary>
        /// Gets or sets the release number.
        /// </summary>
        /// <value>The release number.</value>
        public static string ReleaseNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the srn number.
        /// </summary>
        /// <value>The srn number.</value>
        public static string SrnNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the release.
        /// </summary>
        /// <value>The release.</value>
        public static int Release
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public static int Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public static int Level
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the service level.
        /// </summary>
        public static int ServiceLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Puts the fixed help-desk sentence before the exception message, with a blank line
        /// between them.
        /// </summary>
        public static string GetExceptionWorkaroundMessage(Exception e)
        {
            return workaroundMessageForException + "\n\n" + e.Message;
        }

        /// <summary>
        /// Example: a default-database entity with LabelPathInDb "Neuro\Brain" gives
        /// "Hospital\Neuro\Brain", and a non-default entity in "Slot1.pdb" gives
        /// "Slot1\Neuro\Brain". Any sequence of the database name, a backslash and OtherFolderGuid
        /// is replaced by OtherFolderName.
        /// </summary>
        public static string GetViewSpecificLabel(EntityData entity)
        {
            string labelWithPath = entity.LabelPathInDb;
            string dbName = ConfigurationInfo.HospitalDirectoryName;
            if (!entity.IsDefaultDb)
            {
                dbName = entity.DbName;
            }
            string defaultDbName = dbName.Replace(".pdb", "");
            labelWithPath = defaultDbName + "\\" + labelWithPath;
            labelWithPath = labelWithPath.Replace(defaultDbName + "\\" + ConfigurationInfo.OtherFolderGuid, ConfigurationInfo.OtherFolderName);
            return labelWithPath;
        }

        public static char[] InvalidCharacters
        {

            set
            {
                // The list is extended with '$' so that the escape character can be decoded. Each
                // listed character is ASCII and encodes to one byte, so byte i is the code of char
                // i; for example '|' gives the key "$124".
                char[] invalidValues = new char[value.Length + 1];
                value.CopyTo(invalidValues, 0);
                invalidValues[invalidValues.Length - 1] = '$';
                ASCIIEncoding ascii = new ASCIIEncoding();
                byte[] decoderValue = ascii.GetBytes(invalidValues);
                for (int i = 0; i < invalidValues.Length; i++)
                {
                    string c = invalidValues[i].ToString();
                    string a = decoderValue[i].ToString();
                    decodedCharacters[escapeCharacter + a] = c;
                }
            }
        }

        /// <summary>
        /// Shared by all callers of Decode; repeated InvalidCharacters assignments overwrite equal
        /// keys and add new ones but never remove entries.
        /// </summary>
        static Hashtable decodedCharacters = new Hashtable();
        private const char escapeCharacter = '$';

        /// <summary>
        /// Uses the same algorithm as IndexFileTestStep.Decode over the static table; for example
        /// "x$58y$46z" becomes "x:y.z".
        /// </summary>
        public static string Decode(string str)
        {
            string returnValue = str;
            string escapedEscape = escapeCharacter + ((int)escapeCharacter).ToString();
            foreach (string key in decodedCharacters.Keys)
            {
                if (key != escapedEscape && str.IndexOf(key) != -1)
                    returnValue = returnValue.Replace(key, (string)decodedCharacters[key]);
            }
            // '$' itself is decoded last, so that the digits after an escaped '$' are never read as
            // another code.
            return returnValue.Replace(escapedEscape, escapeCharacter.ToString());
        }
    }
}
