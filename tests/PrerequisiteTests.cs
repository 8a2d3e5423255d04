/*
 * Checks how prerequisites gate an install task. Registry values under a per-user test key, a file
 * check and the OS caption are tested through full runs. The rules for comparing values are tested
 * directly on ValidateInstallation. A failing prerequisite fails the run unless the prerequisite
 * carries its own installer, which is then run.
 */
using System.IO;
using System.Linq;
using InstallAssistant.Configuration;
using Microsoft.Win32;
using Xunit;

namespace InstallAssistant.Tests
{
    public class PrerequisiteTests : EngineTest
    {
        /// <summary>
        /// ValueToCheck takes the key path followed by the value name, as RegistryCheck builds it.
        /// </summary>
        private const string Key = @"HKEY_CURRENT_USER\Software\InstallAssistantTests";

        private static InstallTask Task(params PrerequisiteTask[] prerequisites)
        {
            return new InstallTask { UseMsiExec = true, PathToExe = "product.msi", PrerequisiteTasks = prerequisites.ToList() };
        }

        private static PrerequisiteTask RegistryCheck(string targetValue)
        {
            return new PrerequisiteTask { PrerequisiteType = PrerequisiteType.Registry, ValueToCheck = Key + @"\Version", TargetValue = targetValue };
        }

        [Fact]
        public void PrerequisitesGateTheInstallTask()
        {
            Registry.SetValue(Key, "Version", "2.5.1");
            string product = Package("product.msi", "1.0");
            // The file check is in all three runs, and the last run passes, so it is not what
            // fails the first two.
            PrerequisiteTask file = new PrerequisiteTask { PrerequisiteType = PrerequisiteType.File, ValueToCheck = typeof(InstallEngineLite).Assembly.Location, TargetValue = "1.0", AllowHigherValue = true };

            Assert.Contains("Result = Failed", Run(Task(file, RegistryCheck("3.0"))));
            // A blank target also fails against 2.5.1.
            Assert.Contains("Result = Failed", Run(Task(file, RegistryCheck(" "))));
            Assert.Empty(Installed());

            string prerequisite = Package("prerequisite.msi", "1.0");
            // This check fails, since 2.5.1 is below 3.0, but it has an installer. The passing run
            // and both installed products show that the prerequisite package gets installed.
            PrerequisiteTask missing = RegistryCheck("3.0");
            missing.UseMsiExec = true;
            missing.PathToExe = "prerequisite.msi";

            // ';' separates alternative targets, so "3.0;2.5.1" passes on its second entry.
            Assert.Contains("Result = Success", Run(Task(file, RegistryCheck("3.0;2.5.1"), missing)));
            // Both sides are sorted, because the store order is not asserted.
            Assert.Equal(new[] { product, prerequisite }.OrderBy(c => c), Installed().OrderBy(c => c));
        }

        /// <summary>
        /// As the rows show, versions compare numerically, so 2.5 does not match 2.5.1 without
        /// AllowHigherValue. MajorMinorOnly ignores parts after the second (2.5.9 matches 2.5.1).
        /// Text that is not a version matches case-insensitively against any ';' entry.
        /// </summary>
        [Theory]
        [InlineData("2.5.1", "2.5.1", false, false, InstallEnvironmentStatus.Pass)]
        [InlineData("2.5.1", "2.5", false, false, InstallEnvironmentStatus.Fail)]
        [InlineData("2.5.1", "2.5", true, false, InstallEnvironmentStatus.Pass)]
        [InlineData("2.5.1", "2.6", true, false, InstallEnvironmentStatus.Fail)]
        [InlineData("2.5.1", "2.5.9", false, true, InstallEnvironmentStatus.Pass)]
        [InlineData("2.5.1", "2.4", false, true, InstallEnvironmentStatus.Fail)]
        [InlineData("2.5.1", "1.9", true, true, InstallEnvironmentStatus.Pass)]
        [InlineData("2.5.1", "2.6", true, true, InstallEnvironmentStatus.Fail)]
        [InlineData("Enterprise", "Standard;ENTERPRISE", false, false, InstallEnvironmentStatus.Pass)]
        [InlineData("Enterprise", "Standard", false, false, InstallEnvironmentStatus.Fail)]
        public void RegistryValueIsComparedAsVersionOrText(string value, string targetValue, bool allowHigherValue, bool majorMinorOnly, InstallEnvironmentStatus expected)
        {
            Registry.SetValue(Key, "Version", value);
            PrerequisiteTask check = RegistryCheck(targetValue);
            check.AllowHigherValue = allowHigherValue;
            check.MajorMinorOnly = majorMinorOnly;

            Assert.Equal(expected, check.ValidateInstallation());
        }

        [Fact]
        public void OsPrerequisiteMatchesTheCaption()
        {
            // Reads the same PRETTY_NAME line that the WMI searcher reports as Caption.
            string caption = File.ReadAllLines("/etc/os-release").First(l => l.StartsWith("PRETTY_NAME=")).Split('=')[1].Trim('"');
            string product = Package("product.msi", "1.0");
            // ValueToCheck names the WMI class whose Caption is compared.
            PrerequisiteTask os = new PrerequisiteTask { PrerequisiteType = PrerequisiteType.OS, ValueToCheck = "Win32_OperatingSystem", TargetValue = "NoSuchSystem" };

            Assert.Contains("Result = Failed", Run(Task(os)));

            // Only the first word of the caption is given, and it still passes, so the caption
            // need not equal the target in full.
            os.TargetValue = "NoSuchSystem;" + caption.Split(' ')[0];
            Assert.Contains("Result = Success", Run(Task(os)));
            Assert.Equal(new[] { product }, Installed());
        }
    }
}
