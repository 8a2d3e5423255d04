using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using InstallAssistant.Configuration;
using InstallAssistant.Msi;
using Xunit;

namespace InstallAssistant.Tests
{
    /// <summary>
    /// Gives each test a folder of its own as the current directory, its own store of installed
    /// products, and the messages the engine shows.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected const string UpgradeCode = "{5B1A7E0C-2F4D-4C8B-9E63-1A0D7C9B8E42}";
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly List<string> Messages = new List<string>();
        private readonly string _previousDirectory = Environment.CurrentDirectory;

        protected EngineTest()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            Environment.SetEnvironmentVariable("MSI_STUB_STORE", Path.Combine(Folder, "store"));
            InstallLogger.Instance.LogMessageWritten += OnLogMessageWritten;
        }

        private void OnLogMessageWritten(object sender, LogEventArgs e)
        {
            Messages.Add(e.LogEntry);
        }

        /// <summary>
        /// Runs a setup of these tasks and returns what it showed.
        /// </summary>
        protected string Run(params InstallTaskBase[] tasks)
        {
            Messages.Clear();
            InstallEngineLite.Configuration = new InstallerConfiguration
            {
                UninstallTasks = tasks.OfType<UninstallTask>().ToList(),
                InstallTasks = tasks.OfType<InstallTask>().ToList()
            };
            InstallEngineLite.Execute();
            return string.Join("\n", Messages);
        }

        /// <summary>
        /// Writes a stand-in package and returns its product code.
        /// </summary>
        protected string Package(string fileName, string version, params string[] lines)
        {
            string productCode = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            File.WriteAllLines(Path.Combine(Folder, fileName), new[] {
                "ProductCode=" + productCode,
                "UpgradeCode=" + UpgradeCode,
                "ProductVersion=" + version,
                "ProductName=" + Path.GetFileNameWithoutExtension(fileName),
                "Manufacturer=Tests" }.Concat(lines));
            return productCode;
        }

        protected string Install(string fileName, string version)
        {
            string productCode = Package(fileName, version);
            Assert.Equal(MsiReturnCodes.Success, ProductController.InstallMsiProduct(Path.Combine(Folder, fileName), "", UILevel.None));
            return productCode;
        }

        protected static string[] Installed()
        {
            return ProductController.FindRelatedMsiProducts(UpgradeCode).Select(p => p.ProductCode).ToArray();
        }

        /// <summary>
        /// Damages the cached package of an installed product, so that removing it fails.
        /// </summary>
        protected void DamageCachedPackage(string productCode)
        {
            string path = Path.Combine(Folder, "store", productCode);
            File.WriteAllLines(path, File.ReadAllLines(path).Where(line => !line.StartsWith("ProductCode=")));
        }

        /// <summary>
        /// Writes a program that records its working directory and arguments in ran.txt, then exits
        /// with exitCode.
        /// </summary>
        protected string Script(string fileName, int exitCode = 0)
        {
            string path = Path.Combine(Folder, fileName);
            File.WriteAllText(path, "#!/bin/sh\necho \"$PWD $*\" > ran.txt\nexit " + exitCode + "\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        public void Dispose()
        {
            InstallLogger.Instance.LogMessageWritten -= OnLogMessageWritten;
            Environment.CurrentDirectory = _previousDirectory;
        }
    }
}
