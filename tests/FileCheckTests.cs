/*
 * Writes console files into the working directory, then runs each file-based check for a target
 * and a current release and asserts its status, suggestions or workaround. The files are
 * SOAP-serialized Hashtables and ArrayLists, plain text, and sitemap XML. Slot files map an
 * integer index to a slot database path. Several tests run a check twice, before and after writing
 * a file or setting the export location, so both outcomes of one check are shown.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using Xunit;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification.Tests
{
    /// <summary>
    /// The checks that read the console's files, on a 5.1 system (4.2 for release 4) unless a test
    /// says otherwise.
    /// </summary>
    public class FileCheckTests : WorkingDirectoryTest
    {
        private const string SlotFile = ConfigurationInfo.R51DatabaseLocation + @"\slotinformation.xml";
        private const string SimonConfig = "Zentevik.SolriLix.FieldService.SimonPrepUtil_cs.exe.config";

        private static void WriteSoap(string path, object graph)
        {
            // GetFullPath comes first so that a bare file name still gives a directory to create.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
            {
                new SoapFormatter().Serialize(stream, graph);
            }
        }

        private static Hashtable Slots(params string[] paths)
        {
            var slots = new Hashtable();
            // Keys are boxed ints from 0 to n-1 in argument order; for example, Slots("a", "b")
            // gives slots[0] = "a" and slots[1] = "b".
            for (int i = 0; i < paths.Length; i++)
            {
                slots[i] = paths[i];
            }
            return slots;
        }

        [Fact]
        public void SlotEntriesPointingAtDefaultSlotNeedTheRewrittenFileFor530()
        {
            // Entry 0 names Default Database directly, and entry 1 ends in '..._1'. For 5.3.0 the
            // expected rewrite turns entry 1 into '...' and keeps the others as they were.
            WriteSoap(SlotFile, Slots(@"G:\x\Default Database", @"G:\x\..._1", @"G:\x\Slot1"));

            var step = Run<SlotInfoTestStep>("5.3.0", "5.1.7.2");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            // The workaround is the rewritten slot file itself, so it deserializes back into a
            // Hashtable keyed by the same indexes.
            var slots = (Hashtable)new SoapFormatter().Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(step.Workaround)));
            Assert.Equal(new object[] { @"G:\x\Default Database", "...", @"G:\x\Slot1" }, new[] { slots[0], slots[1], slots[2] });
        }

        [Fact]
        public void TranslatedDefaultDatabaseNameBecomesDefaultDatabaseFor531()
        {
            // For 5.3.1 a default database name other than 'Default Database' is rewritten to
            // 'Default Database', keeping its _Slot1 suffix.
            WriteSoap(SlotFile, Slots(@"G:\x\Standarddatenbank_Slot1", @"G:\x\Slot2"));

            var step = Run<SlotInfoTestStep>("5.3.1", "5.1.7.2");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            var slots = (Hashtable)new SoapFormatter().Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(step.Workaround)));
            Assert.Equal(@"G:\x\Default Database_Slot1", slots[0]);
        }

        [Fact]
        public void CleanSlotFilePasses()
        {
            // For 5.3.0 a plain Default Database entry passes; for 5.3.1 the suffixed name and a
            // '..._2' entry pass. What counts as clean depends on the target.
            WriteSoap(SlotFile, Slots(@"G:\x\Default Database", @"G:\x\Slot1"));
            Assert.Equal(RunStatus.Success, Run<SlotInfoTestStep>("5.3.0", "5.1.7.2").Status);

            WriteSoap(SlotFile, Slots(@"G:\x\Default Database_Slot1", @"G:\x\..._2"));
            Assert.Equal(RunStatus.Success, Run<SlotInfoTestStep>("5.3.1", "5.1.7.2").Status);
        }

        [Fact]
        public void SlotFileMissingOrNotSoap()
        {
            // Built directly instead of through Run, with no slot file written; a missing file
            // gives NeedWorkaround, not UnableToRun.
            var step = new SlotInfoTestStep("", "5.3.0");
            step.Execute();
            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            Assert.Equal("SlotInformation.xml is not available.", step.Suggestions);

            // Text that is not SOAP fails to deserialize, and the check reports that as
            // UnableToRun.
            Write(SlotFile, "Slot1=G:\\x\\Slot1");
            Assert.Equal(RunStatus.UnableToRun, Run<SlotInfoTestStep>("5.3.0", "5.1.7.2").Status);
        }

        [Fact]
        public void ExamcardFilesWhosePathPassesTheLimitAreListed()
        {
            string longName = new string('L', 200);
            string hospital = Path.Combine(ConfigurationInfo.R51DatabaseLocation, "Hospital");
            // The slot folder name carries $46, and the expected workaround lists that folder as
            // Slot.one.
            string slot = ConfigurationInfo.R51DatabaseLocation + @"\Slot$46one";
            Write(Path.Combine(hospital, longName, "a.examcard"), "");
            Write(Path.Combine(hospital, "short.examcard"), "");
            Write(Path.Combine(slot, longName, "b.examcard"), "");
            // Entry 1 is the slot folder created above, and its long-path file is reported under
            // the slot header.
            WriteSoap(SlotFile, Slots(@"G:\x\Default Database", slot, @"G:\x\..."));

            // As with the database path check, no export location means UnableToRun.
            Assert.Equal(RunStatus.UnableToRun, Run<PathInFileSystemTestStep>("5.3.0", "5.1.7.2").Status);

            ConfigurationInfo.exportLocation = @"E:\export";
            var step = Run<PathInFileSystemTestStep>("5.3.0", "5.1.7.2");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            Assert.Contains(TestHelper.DefaultDbIssueHeader, step.Workaround);
            Assert.Contains(Path.Combine("Hospital", longName, "a.examcard"), step.Workaround);
            // The slot entry follows the slot header directly, under the folder name as the
            // workaround shows it.
            Assert.Contains(TestHelper.SlotDbIssueHeader + Path.Combine("Slot.one", longName, "b.examcard"), step.Workaround);
            Assert.DoesNotContain("short.examcard", step.Workaround);
        }

        [Fact]
        public void IndexFilesWithDuplicateNamesOrUnreadableAreListed()
        {
            // Before any index file is written, the check reports UnableToRun.
            Assert.Equal(RunStatus.UnableToRun, Run<IndexFileTestStep>("5.3.0", "5.1.7.2").Status);

            string hospital = Path.Combine(ConfigurationInfo.R51DatabaseLocation, "Hospital");
            // Brain$46v2 and brain.V2 count as duplicates, so case and the $46 form of the name
            // are both ignored in the comparison.
            WriteSoap(Path.Combine(hospital, "duplicate.index"), new ArrayList {
                new IndexFileTestStep.IndexEntry("Brain$46v2", "examcard"), new IndexFileTestStep.IndexEntry("brain.V2", "examcard") });
            // A file that fails to deserialize is listed alongside the files with duplicate
            // entries.
            Write(Path.Combine(hospital, "broken.index"), "not an index");
            WriteSoap(Path.Combine(hospital, "clean.index"), new ArrayList {
                new IndexFileTestStep.IndexEntry("Brain", "examcard"), new IndexFileTestStep.IndexEntry("Neck", "examcard") });

            var step = Run<IndexFileTestStep>("5.3.0", "5.1.7.2");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            Assert.Contains("duplicate.index", step.Workaround);
            Assert.Contains("broken.index", step.Workaround);
            Assert.DoesNotContain("clean.index", step.Workaround);

            File.Delete(Path.Combine(hospital, "duplicate.index"));
            File.Delete(Path.Combine(hospital, "broken.index"));
            // Once both listed files are deleted, the remaining clean index passes.
            Assert.Equal(RunStatus.Success, Run<IndexFileTestStep>("5.3.0", "5.1.7.2").Status);
        }

        [Theory]
        [InlineData("4.2.1.0", ConfigurationInfo.R51DatabaseLocation)]
        [InlineData("5.1.7.2", ConfigurationInfo.R4DatabaseLocation)]
        public void FoldersOfOtherReleasesAreListed(string current, string otherReleaseFolder)
        {
            // With only the site folder present, the check passes for both current releases.
            Directory.CreateDirectory(@"G:\Site");
            Assert.Equal(RunStatus.Success, Run<InvalidECFolderForCurrentReleaseTestStep>("5.3.0", current).Status);

            // For a 4.2 system the 5.1 database folder is the foreign one, and for 5.1 the release
            // 4 folder is; a backup .ecdb folder under G:\Site is reported as well.
            Directory.CreateDirectory(otherReleaseFolder);
            Directory.CreateDirectory(Path.Combine(@"G:\Site", "scanprotocols_backup_01022020.ecdb"));
            var step = Run<InvalidECFolderForCurrentReleaseTestStep>("5.3.0", current);

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            // The foreign release folder is listed first, right after the instruction and a blank
            // line.
            Assert.StartsWith("Take backup of following directories and then delete them.\n\n" + otherReleaseFolder + "\n", step.Workaround);
            Assert.Contains("scanprotocols_backup_01022020.ecdb", step.Workaround);
        }

        [Fact]
        public void DataPushConfigurationNeedsCopyToSite()
        {
            // With the config only under Mipnet91, the check asks for a copy from there; once the
            // file also exists in g:\site, it passes.
            Write(Path.Combine(@"C:\Program Files (x86)\PMS\Mipnet91", SimonConfig), "<configuration />");
            var step = Run<SimonTestStep>("5.3.0", "5.1.7.2");
            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            Assert.Contains(@"from C:\Program Files (x86)\PMS\Mipnet91", step.Suggestions);

            Write(Path.Combine(@"g:\site", SimonConfig), "<configuration />");
            Assert.Equal(RunStatus.Success, Run<SimonTestStep>("5.3.0", "5.1.7.2").Status);
        }

        /// <summary>
        /// Lays out sitemap.xml in the folder under both names the check uses: Path.Combine's and
        /// the one joined with a backslash (one and the same file on Windows).
        /// </summary>
        private static void WriteSitemap(string folder, string ocmAddress, string taAddress, string raAddress)
        {
            string entries = "";
            // Each server with an address gets scheme, address and port entries; a null address
            // leaves that server out entirely.
            foreach (var server in new[] { new[] { "OCM", ocmAddress }, new[] { "TA", taAddress }, new[] { "RA", raAddress } })
            {
                if (server[1] != null)
                {
                    entries += "<entry symbol=\"__" + server[0] + "_SCHEME__\">https</entry><entry symbol=\"__" + server[0] + "_ADDRESS__\">"
                        + server[1] + "</entry><entry symbol=\"__" + server[0] + "_PORT__\">443</entry>";
                }
            }
            string sitemap = "<sitemap><services>" + entries + "</services></sitemap>";
            Write(Path.Combine(folder, "sitemap.xml"), sitemap);
            // Both writes carry the same text, so the check reads the same sitemap under whichever
            // of the two names it opens.
            Write(folder + "\\sitemap.xml", sitemap);
        }

        /// <summary>
        /// Loopback OCM and TA with no RA count as VPN, and host names for all three count as
        /// Internet. Loopback with an RA host name needs the workaround after upgrade, and no
        /// entries at all means RCT is not configured.
        /// </summary>
        [Theory]
        [InlineData("127.0.0.1", "127.0.0.2", null, RunStatus.Success, "enabled for VPN connectivity")]
        [InlineData("ocm.example.com", "ta.example.com", "ra.example.com", RunStatus.Success, "enabled for Internet connectivity")]
        [InlineData("127.0.0.1", "127.0.0.2", "ra.example.com", RunStatus.NeedWorkaround, "Execute the workaround after upgrade")]
        [InlineData(null, null, null, RunStatus.NeedWorkaround, "RCT not configured")]
        public void RctSettingsDecideTheResult(string ocmAddress, string taAddress, string raAddress, RunStatus status, string suggestion)
        {
            WriteSitemap(@"G:\site", ocmAddress, taAddress, raAddress);

            var step = Run<RctTestStep>("5.3.0", "5.1.7.2");

            Assert.Equal(status, step.Status);
            Assert.Contains(suggestion, step.Suggestions);
        }

        [Fact]
        public void RctResetForBothProfilesComesBeforeUpgradeFrom530AndNeedsSitemap()
        {
            Assert.Equal(RunStatus.UnableToRun, Run<RctTestStep>("5.3.1", "5.3.0.1").Status);

            WriteSitemap(@"C:\Program Files (x86)\zentevik\psa\4.2\etc\", "127.0.0.1", "127.0.0.2", "ra.example.com");
            var step = Run<RctTestStep>("5.3.1", "5.3.0.1");

            Assert.Equal(RunStatus.NeedWorkaround, step.Status);
            // From 5.3.0 the mixed settings call for the workaround before upgrade, and the
            // workaround is the PSAMerge reset command.
            Assert.StartsWith("Execute the workaround before upgrade", step.Suggestions);
            Assert.Equal("Zentevik.SolriLix.Platform.Questra.PSAMerge_cs.exe reset", step.Workaround);
        }
    }
}
