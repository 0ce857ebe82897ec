/*
 * Flags examcard database directories from another release that cannot be imported, so that they
 * can be backed up and deleted. The two constructor flags choose which paths are checked. When the
 * release is R4 or earlier, it checks the R5.1 location and the backup directories. When the
 * release is R5.1, it checks the R4 location and the backups. Otherwise it checks a single fixed
 * site path. Each directory that exists is listed in Workaround.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    public class InvalidECFolderForCurrentReleaseTestStep : TestSteps
    {
        /// <summary>
        /// If both flags are true, the R4-or-earlier branch wins, because it is tested first.
        /// </summary>
        bool isR4OrEarlier, isR51;

        public InvalidECFolderForCurrentReleaseTestStep(bool isR4OrEarlier, bool isR51) : base("Other Release Folder") 
        {
            this.isR4OrEarlier  = isR4OrEarlier;
            this.isR51          = isR51;
        }

        public override void Execute()
        {
          
            try
            {
               
                bool doesFolderExist = false;
                List<string> foldersOrFilesToLookFor = new List<string>();

                if (isR4OrEarlier)
                {
                    foldersOrFilesToLookFor.Add(ConfigurationInfo.R51DatabaseLocation);
                    foldersOrFilesToLookFor.AddRange(GetEcdbBackups());
                }
                else if (isR51)
                {
                    foldersOrFilesToLookFor.Add(ConfigurationInfo.R4DatabaseLocation);
                    foldersOrFilesToLookFor.AddRange(GetEcdbBackups());
                }
                else
                {
                    foldersOrFilesToLookFor.Add(@"G:\site\ecdatabase");
                }

                foreach (var dbPath in foldersOrFilesToLookFor)
                {
                    // Empty entries are skipped, so a configured location left empty is simply not
                    // checked.
                    if (!String.IsNullOrEmpty(dbPath))
                    {
                        if (Directory.Exists(dbPath))
                        {
                            doesFolderExist = true;
                            // Paths are appended to whatever Workaround already holds. The
                            // instruction line is put in front of them afterwards.
                            Workaround += dbPath + "\n";
                        }
                    }
                }

                if (doesFolderExist)
                {
                    Suggestions = "Examcards folders from different releases are found that cannot be imported into the new database. "
                        + "These need to be deleted.";
                    Workaround = "Take backup of following directories and then delete them.\n\n" + Workaround;
                    Status = RunStatus.NeedWorkaround;
                }
                else
                {
                    Suggestions = "No workaround required.";
                    Status = RunStatus.Success;
                }
            }
            catch (Exception e)
            {
                Suggestions = TestHelper.GetExceptionWorkaroundMessage(e);
                Status = RunStatus.UnableToRun;
            }
        }

        /// <summary>
        /// Only directories, not files, are matched by the pattern. If G:\Site does not exist,
        /// GetDirectories throws, and Execute reports UnableToRun.
        /// </summary>
        List<string> GetEcdbBackups()
        {
            var backups = new List<string>();
            var siteDir = new DirectoryInfo(@"G:\Site");
            var bkpDirs = siteDir.GetDirectories("scanprotocols*_backup_*.ecdb");
            foreach (var folder in bkpDirs)
            {
                backups.Add(folder.FullName);
            }
            return backups;
        }
    }
}
