/*
 * Runs the engine end to end inside the per-test folder that EngineTest sets up, with package
 * files written as key=value lines and their own store of installed products. Each test builds
 * tasks, runs them through Run (or Program.Main once), and checks two things: the joined log text
 * and the product codes that are still registered under UpgradeCode. Because Run clears Messages
 * first, every assertion on the log sees only the latest run.
 */
using System;
using System.IO;
using System.IO.Compression;
using InstallAssistant.Configuration;
using Xunit;

namespace InstallAssistant.Tests
{
    public class EngineTests : EngineTest
    {
        [Fact]
        public void StartRunsUninstallTasksThenInstallTasks()
        {
            // old.msi is installed directly, but new.msi is only written, so only the XML
            // configuration can install it.
            string oldProduct = Install("old.msi", "1.0");
            string newProduct = Package("new.msi", "2.0");
            // The paths are relative and resolve against Folder, the current directory. The
            // uninstall task names its product by putting the product code in Arguments.
            File.WriteAllText("setup.xml", "<InstallerConfiguration>" +
                "<UninstallTasks><UninstallTask Description='old' UseMsiExec='true' Arguments='" + oldProduct + "' /></UninstallTasks>" +
                "<InstallTasks><InstallTask Description='new' UseMsiExec='true' PathToExe='new.msi' /></InstallTasks>" +
                "</InstallerConfiguration>");

            // This goes through Main rather than Run, so XML deserialization is part of the test.
            // Messages starts empty because each test gets a new instance.
            Program.Main(new[] { "setup.xml" });

            string log = string.Join("\n", Messages);
            // InRange(actual, low, high) requires the uninstall summary to be present (index ≥ 0)
            // and to come before the install summary. If the install line were missing, high would
            // be -1 and the check would fail.
            Assert.InRange(log.IndexOf("Done with uninstallation tasks. Result = Success"), 0, log.IndexOf("Done with installation tasks. Result = Success"));
            Assert.Equal(new[] { newProduct }, Installed());
        }

        [Fact]
        public void UninstallByProductCode()
        {
            string product = Install("product.msi", "1.0");

            Assert.Contains("uninstalled successfully", Run(new UninstallTask { UseMsiExec = true, Arguments = product }));
            Assert.Empty(Installed());

            // The product is already gone, so without FailIfProductNotFound the task is skipped
            // and the overall result stays Success. With that flag set, the same run fails.
            Assert.Contains("Skipping uninstallation.\nDone with uninstallation tasks. Result = Success", Run(new UninstallTask { UseMsiExec = true, Arguments = product }));
            Assert.Contains("Result = Failed", Run(new UninstallTask { UseMsiExec = true, Arguments = product, FailIfProductNotFound = true }));

            string damaged = Install("damaged.msi", "1.0");
            // Dropping the ProductCode line from the stored copy makes removal fail with
            // InstallFailure, and that turns the whole run to Failed.
            DamageCachedPackage(damaged);
            Assert.Contains("MSI Return Code: InstallFailure\nDone with uninstallation tasks. Result = Failed", Run(new UninstallTask { UseMsiExec = true, Arguments = damaged }));
        }

        [Fact]
        public void UninstallByUpgradeCodeRemovesOnlyOlderVersions()
        {
            string product = Install("product.msi", "1.5");

            // Installed 1.5 against target 1.5 is kept, while target 1.6 removes it, so only
            // versions below the target are uninstalled.
            Run(new UninstallTask { UseMsiExec = true, UpgradeCode = UpgradeCode, TargetVersion = "1.5" });
            Assert.Equal(new[] { product }, Installed());

            Run(new UninstallTask { UseMsiExec = true, UpgradeCode = UpgradeCode, TargetVersion = "1.6" });
            Assert.Empty(Installed());

            DamageCachedPackage(Install("damaged.msi", "1.0"));
            // A failed removal of the damaged 1.0 product still reports Success unless
            // FailIfProductNotFound is set.
            Assert.Contains("Result = Success", Run(new UninstallTask { UseMsiExec = true, UpgradeCode = UpgradeCode, TargetVersion = "1.6" }));
            Assert.Contains("Result = Failed", Run(new UninstallTask { UseMsiExec = true, UpgradeCode = UpgradeCode, TargetVersion = "1.6", FailIfProductNotFound = true }));
        }

        [Fact]
        public void UninstallerProgramRunsWithItsArguments()
        {
            // The script records $PWD and its arguments. The expected text shows that the program
            // runs in Folder and that Arguments reach it unchanged.
            Run(new UninstallTask { PathToExe = Path.GetFileName(Script("uninstall.sh")), Arguments = "/quiet /remove" });
            Assert.Equal(Folder + " /quiet /remove", File.ReadAllText("ran.txt").Trim());

            Assert.Contains("Skipping...\nDone with uninstallation tasks. Result = Success", Run(new UninstallTask { PathToExe = "missing.sh" }));
            Assert.Contains("Failed...\nDone with uninstallation tasks. Result = Failed", Run(new UninstallTask { PathToExe = "missing.sh", FailIfProductNotFound = true }));

            // A non-zero exit code (2 here) counts as a failed task.
            Assert.Contains("Result = Failed", Run(new UninstallTask { PathToExe = Path.GetFileName(Script("failing.sh", 2)) }));
        }

        [Fact]
        public void MsiInstall()
        {
            string product = Package("product.msi", "1.0");
            Assert.Contains("installed successfully", Run(new InstallTask { UseMsiExec = true, PathToExe = "product.msi", Arguments = "INSTALLDIR=/opt/product" }));
            Assert.Equal(new[] { product }, Installed());

            // The extra REBOOT=Force line makes the reboot prompt the last message of the run.
            Package("reboot.msi", "1.0", "REBOOT=Force");
            Assert.EndsWith("Please reboot your machine", Run(new InstallTask { UseMsiExec = true, PathToExe = "reboot.msi" }));
        }

        [Fact]
        public void MsiInstallFailureStopsTheLaterTasks()
        {
            // broken.msi has no ProductCode, so installing it fails. laterTask follows in all
            // three runs, and the final empty list shows it never ran.
            File.WriteAllText("broken.msi", "ProductName=No product code");
            Package("later.msi", "1.0");
            InstallTask laterTask = new InstallTask { UseMsiExec = true, PathToExe = "later.msi" };

            Assert.Contains("Install failed", Run(new InstallTask { UseMsiExec = true, PathToExe = "broken.msi" }, laterTask));
            // REMOVE=ALL for a product that is not installed gives UnknownProduct.
            Assert.Contains("MSI Return Code: UnknownProduct", Run(new InstallTask { UseMsiExec = true, PathToExe = "later.msi", Arguments = "REMOVE=ALL" }, laterTask));
            Assert.Contains("Couldn't find the installer package", Run(new InstallTask { UseMsiExec = true, PathToExe = "missing.msi" }, laterTask));
            Assert.Contains("Result = Failed", string.Join("\n", Messages));
            Assert.Empty(Installed());
        }

        [Fact]
        public void InstallerProgramRunsInTheCurrentDirectory()
        {
            Script("setup.sh");

            Assert.Contains("Result = Success", Run(new InstallTask { PathToExe = "setup.sh", Arguments = "-s" }));
            Assert.Equal(Folder + " -s", File.ReadAllText(Path.Combine(Folder, "ran.txt")).Trim());

            // Exit code 1603 fails the run and stops the MSI task queued after it.
            Script("failing.sh", 1603);
            Package("later.msi", "1.0");
            Assert.Contains("Result = Failed", Run(new InstallTask { PathToExe = "failing.sh" }, new InstallTask { UseMsiExec = true, PathToExe = "later.msi" }));
            Assert.Empty(Installed());
        }

        [Fact]
        public void InstallIsSkippedWhenTheTargetVersionIsInstalled()
        {
            string installed = Install("installed.msi", "2.0");
            string newer = Package("newer.msi", "3.0");

            // 2.0 is already installed and is the target, so newer.msi is skipped.
            Run(new InstallTask { UseMsiExec = true, PathToExe = "newer.msi", UpgradeCode = UpgradeCode, TargetVersion = "2.0" });
            Assert.Equal(new[] { installed }, Installed());

            Run(new InstallTask { UseMsiExec = true, PathToExe = "newer.msi", UpgradeCode = UpgradeCode, TargetVersion = "3.0" });
            // Contains rather than Equal, because this does not assert whether the 2.0 product
            // stays.
            Assert.Contains(newer, Installed());
        }

        [Fact]
        public void DownloadUnpacksAZipAndInstallsFromIt()
        {
            string product = Package("product.msi", "1.0");
            Directory.CreateDirectory("server");
            using (ZipArchive archive = ZipFile.Open(Path.Combine("server", "product.zip"), ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile("product.msi", "product.msi");
            }
            // After this, the only copy of the package is inside the zip.
            File.Delete("product.msi");
            // DownloadUrl is a file URI. PathToExe names the file expected inside the downloaded
            // archive.
            InstallTask task = new InstallTask { UseMsiExec = true, PathToExe = Path.Combine("downloads", "product.msi"), DownloadUrl = new Uri(Path.Combine(Folder, "server", "product.zip")).AbsoluteUri };

            Assert.Contains("installed successfully", Run(task));
            // The engine rewrites PathToExe on the task to the absolute path of the unpacked file,
            // in a folder named after the archive inside downloads.
            Assert.Equal(Path.Combine(Folder, "downloads", "product", "product.msi"), task.PathToExe);
            Assert.Equal(new[] { product }, Installed());

            // Asking for a path the archive does not contain fails the task.
            Assert.Contains("not found in archive", Run(new InstallTask { UseMsiExec = true, PathToExe = Path.Combine("other", "setup.msi"), DownloadUrl = task.DownloadUrl }));
            Assert.Contains("Result = Failed", string.Join("\n", Messages));
        }
    }
}
