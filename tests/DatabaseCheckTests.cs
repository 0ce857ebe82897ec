/*
 * Builds SQLite catalogs under a SQLEXPRESS folder in the working directory, each from schema.sql
 * plus inserted rows. Each test then runs a database check for a target and a current release and
 * asserts its status and its workaround or suggestions. CreateCatalogs lays out three catalogs:
 * ps_Server, whose scan_protocol_databases rows are Slot1 and Default, the default database
 * scanprotocols.pdb, and the slot database Slot1. A test that skips CreateCatalogs shows what the
 * check does when a catalog file is absent.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification.Tests
{
    /// <summary>
    /// The database checks against catalogs of the SQL Server stand-in, made from schema.sql.
    /// </summary>
    public class DatabaseCheckTests : WorkingDirectoryTest
    {
        /// <summary>
        /// The catalog name becomes a file name under SQLEXPRESS, the same folder-and-file pair
        /// SqlConnection looks up when it opens.
        /// </summary>
        private static void CreateCatalog(string catalog, string rows)
        {
            Directory.CreateDirectory("SQLEXPRESS");
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine("SQLEXPRESS", catalog)))
            {
                connection.Open();
                string schema = File.ReadAllText(Path.Combine(TestFiles, "schema.sql"));
                // Schema and rows go in one command text, so the inserts run against the tables
                // the schema has just created.
                new SqliteCommand(schema + rows, connection).ExecuteNonQuery();
            }
        }

        private static void CreateCatalogs(string defaultRows, string slotRows)
        {
            CreateCatalog("ps_Server", "insert into scan_protocol_databases values ('Slot1'), ('Default');");
            CreateCatalog("scanprotocols.pdb", defaultRows);
            CreateCatalog("Slot1", slotRows);
        }

        [Fact]
        public void DuplicateExamcardsAndFoldersAreListedPerDatabase()
        {
            // The default database holds two examcards whose labels differ only in case, plus a
            // distinct Neck; Slot1 holds two folders labelled Spine and one labelled Knee.
            CreateCatalogs(
                @"insert into scan_protocol_folder (folder_relative_position, folder_phy_name, folder_label) values ('Hospital', 'F1', 'Head');
                  insert into ectable (examcard_relative_position, examcard_phy_name, examcard_label) values
                      ('Hospital\F1', 'E1', 'Brain'), ('Hospital\F1', 'E2', 'brain'), ('Hospital\F1', 'E3', 'Neck');",
                @"insert into scan_protocol_folder (folder_relative_position, folder_phy_name, folder_label) values
                      ('Hospital', 'F1', 'Spine'), ('Hospital', 'F2', 'Spine'), ('Hospital', 'F3', 'Knee');");

            var step = Run<DuplicateEntitiesInDBTestStep>("5.3.0", "5.2.1.0");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            string line = Environment.NewLine;
            // Entries are listed by label path and end in Environment.NewLine, while the headers
            // and the blank line after each group use a bare \n, so this exact mix must be kept.
            Assert.Equal(TestHelper.DefaultDbIssueHeader + "Rename the following duplicate Examcards:\n\n"
                + @"Hospital\Head\Brain.ExamCard" + line + @"Hospital\Head\brain.ExamCard" + line + "\n"
                + TestHelper.SlotDbIssueHeader + "Rename the following duplicate folders:\n\n"
                + @"Slot1\Spine" + line + @"Slot1\Spine" + line + "\n", step.Workaround);
        }

        [Fact]
        public void FoldersWhoseNameEndsInSpaceAreListed()
        {
            // The physical name 'F1  ' ends in spaces; the slot catalog gets an empty row string,
            // so it holds only the schema.
            CreateCatalogs(
                @"insert into scan_protocol_folder (folder_relative_position, folder_phy_name, folder_label) values
                      ('Hospital', 'F1  ', 'Head'), ('Hospital', 'F2', 'Neck');", "");

            var step = Run<FolderNameSpaceTestStep>("5.3.1", "5.3.0.1");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            // The folder is reported by its label path, not by its physical name, and the empty
            // slot catalog adds no slot header.
            Assert.Contains(TestHelper.DefaultDbIssueHeader + "Hospital\\Head" + Environment.NewLine + "\n\n", step.Workaround);
            Assert.DoesNotContain("Neck", step.Workaround);
            Assert.DoesNotContain(TestHelper.SlotDbIssueHeader, step.Workaround);
        }

        [Fact]
        public void ExamcardsWhosePathPassesTheLimitAreListed()
        {
            // A 200-character label puts this examcard's path past the check's limit, while Short
            // stays under it.
            string longLabel = new string('L', 200);
            CreateCatalogs(
                @"insert into scan_protocol_folder (folder_relative_position, folder_phy_name, folder_label) values ('Hospital', 'F1', 'Head');
                  insert into ectable (examcard_relative_position, examcard_phy_name, examcard_label) values
                      ('Hospital\F1', 'E1', 'Short'), ('Hospital\F1', 'E2', '" + longLabel + "');", "");

            var step = Run<PathTestInDbTestStep>("5.3.0", "5.2.1.0");
            // The same catalogs give UnableToRun until ConfigurationInfo.exportLocation is set, so
            // an export location is a precondition of this check.
            Assert.Equal(RunStatus.UnableToRun, step.Status);

            ConfigurationInfo.exportLocation = @"E:\export";
            step = Run<PathTestInDbTestStep>("5.3.0", "5.2.1.0");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            Assert.Contains(@"Hospital\Head\" + longLabel + ".ExamCard", step.Workaround);
            Assert.DoesNotContain("Short", step.Workaround);
        }

        [Fact]
        public void MissingCatalogMakesTheCheckUnableToRun()
        {
            // No catalogs are created, so opening the default database fails and the check names
            // that catalog in its suggestions.
            var step = Run<DuplicateEntitiesInDBTestStep>("5.3.0", "5.2.1.0");

            Assert.Equal(RunStatus.UnableToRun, step.Status);
            Assert.Contains("scanprotocols.pdb", step.Suggestions);
        }

        [Fact]
        public void LabelPathTurnsBackIntoThePhysicalPath()
        {
            CreateCatalogs(
                @"insert into scan_protocol_folder (folder_relative_position, folder_phy_name, folder_label) values ('Hospital', 'F1', 'Head');
                  insert into ectable (examcard_relative_position, examcard_phy_name, examcard_label) values ('Hospital\F1', 'E1', 'Brain');", "");

            // The label path Hospital\Head\Brain is mapped back through folder F1 and examcard E1
            // to a physical path rooted at the default catalog's name.
            Assert.Equal(@"scanprotocols.pdb\F1\E1", new DBChecker().GetExamcardRelativePathFromLabelPath(@"Hospital\Head\Brain"));
        }
    }
}
