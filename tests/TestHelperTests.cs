/*
 * Tests how TestHelper reads its settings and picks checks. Each test runs in a fresh temporary
 * working directory set up by WorkingDirectoryTest, so ConfigurationInfo.RegistryFile lands inside
 * that directory. The tests therefore copy or write that file before they call
 * TestHelper.Initialize.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification.Tests
{
    public class TestHelperTests : WorkingDirectoryTest
    {
        [Fact]
        public void InitializeReadsReleaseAndSerialNumberFromRegistryFile()
        {
            // The sample registry file ships in the test output folder and is copied to the
            // relative registry path.
            File.Copy(Path.Combine(TestFiles, "p_evmm_setupregistry.xml"), ConfigurationInfo.RegistryFile);

            TestHelper.Initialize();

            Assert.Equal("5.1.7.2", TestHelper.ReleaseNumber);
            Assert.Equal("45001", TestHelper.SrnNumber);
            Assert.True(TestHelper.IsManualUpgrade);
        }

        [Fact]
        public void InitializeThrowsWhenRegistryFileOrAttributeIsMissing()
        {
            // The new directory holds no registry file yet, so Initialize is expected to fail on
            // the missing file.
            Assert.Throws<FileNotFoundException>(() => TestHelper.Initialize());

            // This file exists and has a Release attribute but none of the other attributes, so
            // the expected failure comes from a missing value.
            Write(ConfigurationInfo.RegistryFile, "<PersistentDataObject><CHILDREN><PersistentDataObject>"
                + "<Attribute Name=\"Release\">5</Attribute></PersistentDataObject></CHILDREN></PersistentDataObject>");
            Assert.Throws<NullReferenceException>(() => TestHelper.Initialize());
        }

        /// <summary>
        /// Each row gives the target release, the current release and the expected check names in
        /// order; every row ends with InvalidECFolderForCurrentRelease, Simon and Rct.
        /// </summary>
        [Theory]
        [InlineData("5.3.0", "5.1.7.2", "SlotInfo PathInFileSystem IndexFile InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.1", "5.1.7.2", "SlotInfo PathInFileSystem InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.0", "5.2.1.0", "SlotInfo PathInFileSystem PathTestInDb DuplicateEntitiesInDB InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.0", "5.1.20.2", "SlotInfo PathInFileSystem PathTestInDb DuplicateEntitiesInDB InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.1", "5.3.0.1", "DuplicateEntitiesInDB FolderNameSpace InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.1", "5.3.0.3", "DuplicateEntitiesInDB InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.0", "4.2.1.0", "PathInFileSystem IndexFile InvalidECFolderForCurrentRelease Simon Rct")]
        [InlineData("5.3.1", "5.1.531.0", "InvalidECFolderForCurrentRelease Simon Rct")]
        public void GetValidScenariosPicksTheChecksOfTheReleaseGroup(string target, string current, string checks)
        {
            var steps = TestHelper.GetValidScenarios(target, current);

            // Removing "TestStep" turns SlotInfoTestStep into SlotInfo, and joining the names with
            // spaces makes the order of checks part of the assertion.
            Assert.Equal(checks, string.Join(" ", steps.Select(step => step.GetType().Name.Replace("TestStep", ""))));
            // Checks that have just been picked must not have run yet.
            Assert.All(steps, step => Assert.Equal("Not Run", step.ResultAsString));
        }
    }
}
