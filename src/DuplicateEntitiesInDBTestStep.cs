/*
 * Reports examcards and folders that share a label at the same position, across the default
 * database and every slot database. It sets the Status, Suggestions and Workaround members
 * inherited from TestSteps. Entries are split by IsDefaultDb into a default-database section and a
 * slot-database section, each with examcard and folder subsections. Each entry is written through
 * TestHelper.GetViewSpecificLabel, one per line. Any exception from the database queries turns
 * into an UnableToRun status carrying the exception message.
 */
using System;
using System.Text;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    public class DuplicateEntitiesInDBTestStep : TestSteps
    {
        public DuplicateEntitiesInDBTestStep() : base("Duplicate Examcards/Folders") 
        {
        }

        public override void Execute()
        {
            try
            {
                // Each of these calls queries the default database and then every slot database
                // listed in ps_Server.
                var examcards = DBChecker.GetDuplicateExamcardsInDb();
                var folders = DBChecker.GetDuplicateFoldersInDb();

                if (examcards.Count > 0 || folders.Count > 0)
                {
                    Suggestions = "More than one examcard/folder has same name at the same level. "
                        + "One of them needs to be renamed in Application Software.  Check workaround for the list of examcards/folders.";
                    Status = RunStatus.NeedWorkaround;

                    // Workaround is cleared first because everything below appends to it with +=.
                    Workaround = "";
                    var newExamcardString = new StringBuilder();
                    var extraExamcardString = new StringBuilder();
                    var newFolderString = new StringBuilder();
                    var extraFolderString = new StringBuilder();
                    bool hasNewProblems = false;
                    bool hasNewFoPath = false;
                    bool hasExtraProblems = false;
                    bool hasExtraFoPath = false;

                    if (examcards.Count > 0)
                    {
                        foreach (var ec in examcards)
                        {
                            // IsDefaultDb decides which of the two sections an entry goes into.
                            if (ec.IsDefaultDb)
                            {
                                newExamcardString.AppendLine(TestHelper.GetViewSpecificLabel(ec));
                                hasNewProblems = true;
                            }
                            else
                            {
                                extraExamcardString.AppendLine(TestHelper.GetViewSpecificLabel(ec));
                                hasExtraProblems = true;
                            }
                        }
                    }
                    if (folders.Count > 0)
                    {
                        foreach (var folder in folders)
                        {
                            if (folder.IsDefaultDb)
                            {
                                hasNewFoPath = true;
                                newFolderString.AppendLine(TestHelper.GetViewSpecificLabel(folder));
                            }
                            else
                            {
                                hasExtraFoPath = true;
                                extraFolderString.AppendLine(TestHelper.GetViewSpecificLabel(folder));
                            }
                        }
                    }

                    // The default-database section is written before the slot section, and each
                    // header appears only when its section has entries.
                    if (hasNewProblems||hasNewFoPath)
                    {
                        Workaround += TestHelper.DefaultDbIssueHeader;
                        if (hasNewProblems)
                        {
                            Workaround += "Rename the following duplicate Examcards:\n\n";
                            // Adding a StringBuilder to a string calls its ToString. AppendLine
                            // has already put each entry on its own line.
                            Workaround += newExamcardString;
                            Workaround += "\n";
                        }
                        if (hasNewFoPath)
                        {
                            Workaround += "Rename the following duplicate folders:\n\n";
                            Workaround += newFolderString;
                            Workaround += "\n";
                        }
                    }
                    if(hasExtraProblems||hasExtraFoPath)
                    {
                        Workaround += TestHelper.SlotDbIssueHeader;
                        if (hasExtraProblems)
                        {
                            Workaround += "Rename the following duplicate Examcards:\n\n";
                            Workaround += extraExamcardString;
                            Workaround += "\n";
                        }
                        if (hasExtraFoPath)
                        {
                            Workaround += "Rename the following duplicate folders:\n\n";
                            Workaround += extraFolderString;
                            Workaround += "\n";
                        }
                    }
                }
                else
                {
                    Suggestions = "No workaround required.";
                    Status = RunStatus.Success;
                }
            }
            catch (Exception e)
            {
                // A failed query, such as an unreachable SQL instance or database, is reported as
                // "unable to run" rather than as a pass.
                Suggestions = TestHelper.GetExceptionWorkaroundMessage(e);
                Status = RunStatus.UnableToRun;
            }
        }
    }
}
