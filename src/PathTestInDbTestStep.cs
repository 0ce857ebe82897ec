/*
 * Checks the same path-length limit as the on-disk check, but works from label paths in the
 * databases instead of files. For each user examcard in the default and slot databases, it drops
 * the first label segment and appends the rest to the export location combined with the target
 * directory. Any result longer than ConfigurationInfo.MaxFilePathLength is listed under a
 * default-database or slot-database heading. An empty global export location makes the step
 * UnableToRun.
 */
using System;
using System.IO;
using System.Text;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    internal class PathTestInDbTestStep : TestSteps
    {
        #region fields
            /// <summary>
            /// This is combined with ConfigurationInfo.exportLocation to form the base of each
            /// measured path.
            /// </summary>
            private string exportLocation = "";
        #endregion

        #region ctor
        public PathTestInDbTestStep(string targetExportLocation) : base("Longer examcards name", true)
        {
            exportLocation = targetExportLocation; 
        }
        #endregion

        #region methods
        public override void Execute()
        {
            try
            {
                
                // This has no Trim, unlike the file-system check, so a value of only whitespace
                // passes this test.
                if (!String.IsNullOrEmpty(ConfigurationInfo.exportLocation))
                {
                    // If exportLocation is rooted, Path.Combine returns it alone, and the global
                    // location is dropped from the measured length.
                    var path = Path.Combine(ConfigurationInfo.exportLocation, exportLocation);
                    var defaultDbString = new StringBuilder();
                    var extraDbString = new StringBuilder();
                    bool hasLongerExamcard = false;
                    foreach (var examcard in DBChecker.GetAllUserExamcardsInDb())
                    {
                        // This drops the first label segment. Example:
                        // "Hospital\Knee\Scan.ExamCard" gives "Knee\Scan.ExamCard". If there is no
                        // backslash, IndexOf returns -1, so the start is 0 and the whole label
                        // path is kept.
                        string relativePath = examcard.LabelPathInDb.Substring(examcard.LabelPathInDb.IndexOf("\\") + 1);
                        // This joins with a literal backslash. Example: a 180-character base and a
                        // 60-character relative path give 241, which is then compared with
                        // MaxFilePathLength.
                        if ((path + "\\" + relativePath).Length > ConfigurationInfo.MaxFilePathLength)
                        {
                            hasLongerExamcard = true;
                            if (examcard.IsDefaultDb)
                                defaultDbString.AppendLine(TestHelper.GetViewSpecificLabel(examcard));
                            else
                                extraDbString.AppendLine(TestHelper.GetViewSpecificLabel(examcard));
                        }
                    }

                    if (hasLongerExamcard)
                    {
                        Suggestions = "Examcards listed in workaround section exceeds Windows file system path limit.\n";
                        Suggestions += "\nRename the examcard or parent folders in Application Software to reduce the path length.";
                        Status = RunStatus.NeedWorkaround;

                        // Each heading is written only when its builder has at least one entry.
                        if (!string.IsNullOrEmpty(defaultDbString.ToString()))
                        {
                            // Workaround is appended to, not reset, so any text it already holds
                            // comes before these sections.
                            Workaround += TestHelper.DefaultDbIssueHeader;
                            Workaround += defaultDbString.ToString();
                            Workaround += "\n";
                        }
                        if (!string.IsNullOrEmpty(extraDbString.ToString()))
                        {
                            Workaround += TestHelper.SlotDbIssueHeader;
                            Workaround += extraDbString.ToString();
                        }
                    }
                    else
                    {
                        Suggestions = "No workaround required.";
                        Status = RunStatus.Success;
                    }
                }
                else
                {
                    Suggestions = "Select a target directory for configuration export.";
                    Workaround = "Browse and select a target export directory for \"Manual\" upgrade or Select USWU upgrade option.";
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
        /// Only a successful run replaces Suggestions, here with the full introductory text and the
        /// path-length guidance.
        /// </summary>
        public override void SetSuggestions()
        {
            if (Status == RunStatus.Success)
            {
                Suggestions = "This tool will check the issues which may cause the upgrade to fail."
                + " Result of the test will become visible on the left side. In case a check fails,"
                + " it will be highlighted in red color with a status \"Need Workaround\". When selecting"
                + " the red field, a workaround text is supplied. Note that the tool itself does not resolve"
                + " the issues. \n\nAfter manual modifications, re - run the check to confirm that the changes"
                + " have been correctly implemented. \n\nThe Examcards Path Length may not exceed 230 characters."
                + "This also includes the path length of where you will store the export configuration. "
                + "Therefore for manual upgrade select a location with less length. For uswu the file location is always I: \\uswu\\before\\config\\MR_CONFIG";
            }
        }


        #endregion


    }
}
