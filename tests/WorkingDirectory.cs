using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification.Tests
{
    [CollectionDefinition("Working directory", DisableParallelization = true)]
    public class WorkingDirectoryCollection
    {
    }

    /// <summary>
    /// Runs each test in a new temporary working directory, where the tool's fixed Windows paths
    /// (G:\site\..., C:\Program Files (x86)\...) are file and folder names, and puts the old one
    /// back afterwards.
    /// </summary>
    [Collection("Working directory")]
    public abstract class WorkingDirectoryTest : IDisposable
    {
        protected static readonly string TestFiles = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected WorkingDirectoryTest()
        {
            Directory.CreateDirectory(directory);
            Environment.CurrentDirectory = directory;
            ConfigurationInfo.exportLocation = string.Empty;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(directory, true);
        }

        /// <summary>Runs the check of type T as the main form does, from the list for the releases.</summary>
        protected static T Run<T>(string target, string current) where T : TestSteps
        {
            T step = TestHelper.GetValidScenarios(target, current).OfType<T>().Single();
            step.Reset();
            step.Execute();
            return step;
        }

        /// <summary>Writes a file, with the folders of its path.</summary>
        protected static void Write(string path, string text)
        {
            string folder = Path.GetDirectoryName(path);
            if (folder.Length > 0)
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, text);
        }
    }
}
