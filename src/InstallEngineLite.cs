/*
 * Runs a configured install session: Execute first works through the uninstall tasks, then the
 * enabled install tasks, and finally asks the user to reboot if any MSI task reported that one was
 * needed while its SupressReboot setting was on. Install tasks may carry an upgrade code and
 * target version that skip them when an equal or newer product is already present, and a list of
 * prerequisite tasks that must pass validation or be installed first. A task's installer runs
 * either through the MSI API via ProductController or as a separate process. A missing installer
 * can be fetched from a download URL, with zip archives unpacked, before it runs. All methods
 * share the static Configuration and the reboot flag, and every step reports through
 * InstallLogger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using InstallAssistant.Configuration;
using InstallAssistant.Msi;
using System.Diagnostics;
using System.Security.Principal;
using System.Net;
using System.Linq;
using System.IO.Compression;

namespace InstallAssistant
{
    // Defining main class as static
    public static class InstallEngineLite
    {
        /// <summary>
        /// Only ever set to true, by an install or uninstall that returned RebootRequired for a
        /// task whose SupressReboot is true; Execute reads it at the end to decide whether to show
        /// the reboot message.
        /// </summary>
        private static bool _promptForReboot = false;
        /// <summary>
        /// Must be assigned before Execute; both task loops read InstallTasks and UninstallTasks
        /// from it directly, so a null value raises NullReferenceException.
        /// </summary>
        public static InstallerConfiguration Configuration { get; set; }

        /// <summary>
        /// Entry point. The uninstall result is only logged: installation runs even when
        /// uninstallation failed, and neither result is returned to the caller.
        /// </summary>
        public static void Execute()
        {
            // Log start
            InstallLogger.Instance.Log("Starting...", includeInUI: true);

            // Run uninstall tasks fist.
            InstallResults uninstallResult = InstallEngineLite.ProcessUninstallTasks();
            InstallLogger.Instance.Log(string.Format("Done with uninstallation tasks. Result = {0}", uninstallResult.ToString()),
                includeInUI: true,
                messageType: uninstallResult == InstallResults.Success ? LogMessageType.Normal : LogMessageType.Error);

            // Next, run all install tasks.
            InstallResults installResult = InstallEngineLite.ProcessInstallTasks();
            InstallLogger.Instance.Log(string.Format("Done with installation tasks. Result = {0}", installResult.ToString()),
                includeInUI: true,
                messageType: installResult == InstallResults.Success ? LogMessageType.Normal : LogMessageType.Error);

            // The flag can be set during either pass, so one reboot message covers all tasks.
            if (_promptForReboot)
            {
                InstallLogger.Instance.Log("Finished all tasks. Please reboot your machine", true);
            }
        }

        /// <summary>
        /// Runs enabled, non-null install tasks in configuration order and returns the result of
        /// the last task processed, or Success when there are none. A failing task ends the loop
        /// with Failed, and a failing prerequisite list returns Failed before its task's own
        /// installer runs.
        /// </summary>
        private static InstallResults ProcessInstallTasks()
        {
            InstallResults result = InstallResults.Success;

            foreach (InstallTask installTask in Configuration.InstallTasks.Where(t => t!= null && t.Enabled))
            {
                // The version check applies only when both TargetVersion and UpgradeCode are set;
                // otherwise the task always installs.
                if(!string.IsNullOrWhiteSpace(installTask.TargetVersion) && !string.IsNullOrWhiteSpace(installTask.UpgradeCode))
                {
                    // Only the first product related to the upgrade code is compared, even if
                    // several are installed.
                    MsiProduct existingProduct = ProductController.FindRelatedMsiProducts(installTask.UpgradeCode).FirstOrDefault();

                    if(existingProduct != null)
                    {
                        Version existingVersion = null;
                        Version targetVersion = null;
                        try
                        {
                            // Both strings go through System.Version, so they need two to four
                            // numeric parts; a malformed value throws and lands in the catch
                            // below.
                            existingVersion = new Version(existingProduct.VersionString);
                            targetVersion = new Version(installTask.TargetVersion);

                            InstallLogger.Instance.Log(string.Format("Existing version {0}, TargetVersion {1}",
                                existingVersion.ToString(),
                                targetVersion.ToString()));

                            if (existingVersion < targetVersion)
                            {
                                InstallLogger.Instance.Log(string.Format("Existing version is lower than target version for task {0}.",
                                    installTask.Description), true);
                            }
                            else
                            {
                                InstallLogger.Instance.Log(string.Format("Existing install of {0} with version {1} found.  Skipping install task {2}.",
                                    existingProduct.InstalledProductName,
                                    existingProduct.VersionString,
                                    installTask.Description));

                                continue;
                            }
                        }
                        catch(Exception ex)
                        {
                            // A parse failure is logged but does not skip the task: control leaves
                            // the catch and continues to the prerequisites and the installer.
                            InstallLogger.Instance.Log(string.Format("Error validating existing or target version.\r\n{0}", ex.Message),
                                includeInUI: true,
                                messageType: LogMessageType.Error);

                            InstallLogger.Instance.Log(ex.ToString(),
                                messageType: LogMessageType.Error);
                        }
                    }
                    else
                    {
                        // With no related product there is nothing to compare against, so the task
                        // installs as a fresh one.
                        InstallLogger.Instance.Log(string.Format("Unable to find ProductCode for UpgradeCode {0}",
                            installTask.UpgradeCode));                        
                    }
                
                }

                // Prerequisites run only for tasks that the version check above did not skip.
                if (installTask.PrerequisiteTasks != null && installTask.PrerequisiteTasks.Count > 0)
                {
                    if (false == ProcessPrerequisiteTasks(installTask.PrerequisiteTasks))
                    {
                        return InstallResults.Failed;
                    }
                }
                
                // Overwrites result on each pass, which is why the method returns the last task's
                // outcome.
                result = ProcessInstallTask(installTask);
                if (result == InstallResults.Failed)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Locates the installer for one task, downloads it when it is absent and a DownloadUrl is
        /// set, then runs it either through the MSI API or as a child process. Returns Failed on a
        /// missing package, an MSI code other than Success or RebootRequired, or a nonzero exit
        /// code. Prerequisite tasks also come here through the InstallTaskBase parameter.
        /// </summary>
        private static InstallResults ProcessInstallTask(InstallTaskBase task)
        {
            string fullyQualifiedPath = Utility.ResolveFullPath(task.PathToExe);

            if (!File.Exists(fullyQualifiedPath))
            {
                // Because of the short-circuit, DownloadTask is attempted only when a URL exists;
                // a missing URL or a failed download ends the task.
                if(string.IsNullOrWhiteSpace(task.DownloadUrl) || !DownloadTask(task))
                {
                    InstallLogger.Instance.Log(string.Format("Couldn't find the installer package {0}. Install failed", fullyQualifiedPath),
                    includeInUI: true,
                    messageType: LogMessageType.Error);

                    return InstallResults.Failed;
                }
                // Resolved again because DownloadTask may have rewritten task.PathToExe to point
                // at the file extracted from a zip archive.
                fullyQualifiedPath = Utility.ResolveFullPath(task.PathToExe);
            }

            if (task.UseMsiExec)
            {
                InstallLogger.Instance.Log(string.Format("Calling MSI API InstallProduct. Path to package: {0},  Arguments: {1}", fullyQualifiedPath, task.Arguments));

                InstallLogger.Instance.Log("Install task started. Please wait...", true);
                // Starting at InstallFailure means an exception thrown by InstallMsiProduct is
                // logged and then handled exactly like a reported install failure.
                var result = MsiReturnCodes.InstallFailure;

                try
                {
                    // UILevel.None runs the package without MSI's own UI, so progress reaches the
                    // user only through these log messages.
                    result = ProductController.InstallMsiProduct(fullyQualifiedPath, task.Arguments, UILevel.None);
                }
                catch (Exception ex)
                {
                    InstallLogger.Instance.Log(ex.ToString());
                }

                InstallLogger.Instance.Log(string.Format("Install task result for task {0} is {1}", task.Description, result.ToString()));

                switch (result)
                {
                    case MsiReturnCodes.Success:
                        InstallLogger.Instance.Log(string.Format("Product in task {0} installed successfully", task.Description), true);
                        break;

                    case MsiReturnCodes.InstallFailure:
                        InstallLogger.Instance.Log(string.Format("Install failed for task {0}", task.Description), true);
                        return InstallResults.Failed;
                        
                    // A reboot requirement still counts as success; the reboot flag is raised only
                    // when the task's SupressReboot is true.
                    case MsiReturnCodes.RebootRequired:
                        InstallLogger.Instance.Log(string.Format("Install for task {0} finished. A reboot is required.",
                            task.Description), true);
                        if(task.SupressReboot == true)
                        {
                            _promptForReboot = true;
                        }
                        
                        break;

                    // Any other MSI return code fails the task, including codes not named in this
                    // switch.
                    default:
                        InstallLogger.Instance.Log(string.Format("An unknown error has occured while processing install task {0}. MSI Return Code: {1}", task.Description, result.ToString()), true);
                        return InstallResults.Failed;
                }

            }
            else
            {
                if (!File.Exists(fullyQualifiedPath))
                {
                    InstallLogger.Instance.Log(string.Format("Could not find the installer process. Failed..."),
                   includeInUI: true,
                   messageType: LogMessageType.Error);
                    return InstallResults.Failed;
                }

                InstallLogger.Instance.Log(string.Format("Task {0} is not configured to use MSI API. Calling StartProcess with following arguments. Exe = {1}, Args = {2}, WorkingDir = {3}",
                    task.Description,
                    fullyQualifiedPath,
                    task.Arguments,
                    Environment.CurrentDirectory));

                InstallLogger.Instance.Log("Install task started. Please wait...", true);
                // The working directory is the process's current directory, which is the same base
                // DownloadTask uses for relative paths.
                Process installerProcess = Utility.StartProcess(fullyQualifiedPath, task.Arguments, waitForExit: true, workingDirectory: Environment.CurrentDirectory);
                installerProcess.WaitForExit();

                // Exit code 0 is the only value treated as success; any other exit code fails the
                // task.
                if (installerProcess.ExitCode != 0)
                {
                    InstallLogger.Instance.Log(string.Format("Install task {0} failed. Exit code: {1}", task.Description, installerProcess.ExitCode),
                        includeInUI: true,
                        messageType: LogMessageType.Error);
                    return InstallResults.Failed;
                }

                InstallLogger.Instance.Log(string.Format("Install task {0} completed", task.Description), true);
            }

            return InstallResults.Success;
        }

        /// <summary>
        /// Checks each prerequisite in order and returns true only when every one processed either
        /// validates as Pass or validates as Fail and is then installed successfully. A Warning
        /// result, or a Fail that cannot be installed, returns false at once, and the remaining
        /// prerequisites are not checked. Example: [Pass, Fail then installed] returns true; [Pass,
        /// Warning] returns false.
        /// </summary>
        private static bool ProcessPrerequisiteTasks(List<PrerequisiteTask> prerequisiteTasks)
        {
            // Starts as false, so the method returns true only after some prerequisite has passed
            // or been installed.
            bool result = false;
            InstallEnvironmentStatus envStatus = InstallEnvironmentStatus.Warning;
            foreach (PrerequisiteTask prereqTask in prerequisiteTasks)
            {
                if (envStatus == InstallEnvironmentStatus.Fail)
                {
                    InstallLogger.Instance.Log(string.Format("Prerequisite component {0} skipped because a previous task failed.", prereqTask.Description));
                    continue;
                }

                // The status returned by ValidateInstallation picks the branch below.
                envStatus = prereqTask.ValidateInstallation();
                switch (envStatus)
                {
                    case InstallEnvironmentStatus.Pass:
                        result = true;
                        break;

                    // File.Exists here checks PathToExe as given, relative to the current
                    // directory, not through Utility.ResolveFullPath; the download alternative
                    // counts only when DownloadTask itself reports success.
                    case InstallEnvironmentStatus.Fail:
                        //Proceed with installation if either the PathToExe is a fully qualified path and the installer  
                        //is found at that path or we can download the exe from the specified link.
                        if (File.Exists(prereqTask.PathToExe) ||
                            ((!string.IsNullOrEmpty(prereqTask.PathToExe) && !string.IsNullOrEmpty(prereqTask.DownloadUrl) && DownloadTask(prereqTask))))
                        {
                            InstallLogger.Instance.Log(string.Format("Prerequisite component {0} not installed.  Attempting to install.", prereqTask.Description),
                                includeInUI: true);

                            // Runs through the same install path as a main task; envStatus is then
                            // updated to mirror the outcome.
                            result = (ProcessInstallTask(prereqTask) == InstallResults.Success);
                            envStatus = result ? InstallEnvironmentStatus.Pass : InstallEnvironmentStatus.Fail;
                        }
                        else
                        {
                            InstallLogger.Instance.Log(string.Format("Prerequisite component {0} not installed.",prereqTask.Description),
                                includeInUI: true);
                            result = false;
                        }

                        if (result == false)
                        {
                            return false;
                        }

                        break;

                    // Warning blocks the install: the whole prerequisite list fails, and the
                    // owning task does not install.
                    case InstallEnvironmentStatus.Warning:
                        return false;

                }
            }

            return result;
        }

        /// <summary>
        /// Fetches a task's installer into a folder under the current directory and reports whether
        /// the expected executable is now on disk. The file is saved as
        /// CurrentDirectory\dir(PathToExe)\name(DownloadUrl) and reused if it is already there. Zip
        /// archives are extracted to a sibling folder named after the archive, and on success
        /// PathToExe is rewritten to the absolute path of the executable inside it. Errors are
        /// logged and reported as false.
        /// </summary>
        private static bool DownloadTask(InstallTaskBase installTask)
        {
            // Expected location for a plain download; if PathToExe is already absolute,
            // Path.Combine returns it unchanged.
            string tempFullPath = Path.Combine(Environment.CurrentDirectory, installTask.PathToExe);

            try
            {
                var downloadFileName = Path.GetFileName(installTask.DownloadUrl);
                // For a PathToExe with no directory part, GetDirectoryName returns an empty
                // string, and the file lands directly in the current directory.
                var downloadFullFilePath = Path.Combine(Environment.CurrentDirectory, Path.GetDirectoryName(installTask.PathToExe));
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(downloadFullFilePath);
                
                // An existing file with the same name counts as already downloaded and is not
                // fetched again.
                if (!File.Exists(Path.Combine(downloadFullFilePath, downloadFileName)))
                {
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(installTask.DownloadUrl, Path.Combine(downloadFullFilePath, downloadFileName));
                    }
                }

                // If the download is a zip, extract it unless it was extracted already
                if (Path.GetExtension(downloadFileName).Equals(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    // Example: PathToExe Prereqs\setup.exe with a URL ending in pkg.zip downloads
                    // to Prereqs\pkg.zip under the current directory and extracts into Prereqs\pkg
                    // next to it.
                    downloadFullFilePath = Path.Combine(downloadFullFilePath, Path.GetFileNameWithoutExtension(installTask.DownloadUrl));
                    // An existing extraction folder is taken as already extracted and reused
                    // without checking its contents.
                    if (!Directory.Exists(downloadFullFilePath))
                    {
                        ZipFile.ExtractToDirectory(downloadFullFilePath + ".zip", downloadFullFilePath);
                    }

                    // Only the top level of the extracted folder is searched, for the file name of
                    // PathToExe; its directory part is ignored.
                    string[] files = Directory.GetFiles(downloadFullFilePath, Path.GetFileName(installTask.PathToExe), SearchOption.TopDirectoryOnly);
                    if (files != null && files.Length > 0)
                    {
                        // In the example, tempFullPath becomes
                        // CurrentDirectory\Prereqs\pkg\setup.exe; with no match it keeps the
                        // plain-download path, which is then checked below.
                        tempFullPath = Path.Combine(downloadFullFilePath, Path.GetFileName(installTask.PathToExe));
                    }

                    if (File.Exists(tempFullPath))
                    {
                        InstallLogger.Instance.Log(string.Format("Download of {0} successful, PathToExe updated to {1}.", installTask.DownloadUrl, tempFullPath),
                        includeInUI: true,
                        messageType: LogMessageType.Normal);

                        // Rewriting PathToExe on the shared task object is what lets
                        // ProcessInstallTask's second ResolveFullPath call find the extracted
                        // executable.
                        installTask.PathToExe = tempFullPath;
                    }
                    else
                    {
                        InstallLogger.Instance.Log(string.Format("Download of {0} successful, but {1} not found in archive.", installTask.DownloadUrl, Path.GetFileName(installTask.PathToExe)),
                        includeInUI: true,
                        messageType: LogMessageType.Error);

                        return false;
                    }
                    return true;
                }

                // A non-zip download succeeds only if the saved file's name matches PathToExe's
                // file name, since tempFullPath is built from PathToExe and not from the URL; for
                // example, a URL ending in setup.exe satisfies Prereqs\setup.exe.
                return File.Exists(tempFullPath);
            }
            catch (Exception ex)
            {
                InstallLogger.Instance.Log(string.Format("Failed to download {0}.\r\n{1}", installTask.DownloadUrl, ex.Message),
                    includeInUI: true,
                    messageType: LogMessageType.Error);

                InstallLogger.Instance.Log(ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// Runs every uninstall task in configuration order and returns Failed at the first task
        /// that fails, or Success after all have run. MSI tasks with no UpgradeCode uninstall by
        /// the product code given in Arguments. MSI tasks with an UpgradeCode look up the installed
        /// product and remove it only when its version is below TargetVersion. Other tasks run an
        /// uninstaller executable. FailIfProductNotFound decides whether a missing product or
        /// uninstaller, and for version-based tasks any failed uninstall, stops the run.
        /// </summary>
        private static InstallResults ProcessUninstallTasks()
        {
            foreach (UninstallTask uninstallTask in Configuration.UninstallTasks)
            {
                InstallLogger.Instance.Log(string.Format("Starting uninstall task {0}. Please wait...", uninstallTask.Description), true);

                // An MSI task with an UpgradeCode but no TargetVersion matches neither branch
                // below and does nothing beyond the start message.
                if (uninstallTask.UseMsiExec)
                {
                    if(string.IsNullOrEmpty(uninstallTask.UpgradeCode))
                    {
                        // With no upgrade code, Arguments is passed as the product code itself and
                        // not as command-line arguments.
                        InstallLogger.Instance.Log(string.Format("Empty upgrade code for task {0}. Calling MSI API UninstallProduct with Product Code {1}", uninstallTask.Description, uninstallTask.Arguments));

                        var result = ProductController.UninstallMsiProduct(uninstallTask.Arguments);

                        InstallLogger.Instance.Log(string.Format("Uninstall task result for task {0} is {1}", uninstallTask.Description, result.ToString()));

                        switch (result)
                        {
                            case MsiReturnCodes.Success:
                                InstallLogger.Instance.Log(string.Format("Product in task {0} uninstalled successfully", uninstallTask.Description), true);
                                break;

                            // A missing product is fatal only when FailIfProductNotFound is set;
                            // otherwise the task is skipped and the loop continues.
                            case MsiReturnCodes.UnknownProduct:
                                // Do we allow continuing in case of product not found?
                                if (uninstallTask.FailIfProductNotFound)
                                {
                                    InstallLogger.Instance.Log(string.Format("Failed to uninstall product in task {0}. Config is set to fail if product not found", uninstallTask.Description), true,
                                        messageType: LogMessageType.Error);
                                    return InstallResults.Failed;
                                }
                                else
                                {
                                    InstallLogger.Instance.Log(string.Format("Product not found for task {0}, product code {1}. Skipping uninstallation.", uninstallTask.Description, uninstallTask.Arguments), true);
                                    break;
                                }

                            // Counts as success; as with installs, the reboot flag is raised only
                            // when SupressReboot is true.
                            case MsiReturnCodes.RebootRequired:
                                InstallLogger.Instance.Log(string.Format("Uninstall for task {0} finished. A reboot is required.",
                                    uninstallTask.Description), true,
                                    messageType: LogMessageType.Warning);

                                if (uninstallTask.SupressReboot == true)
                                {
                                    _promptForReboot = true;
                                }
                                break;                        

                            // Any other return code stops the uninstall pass with Failed.
                            default:
                                InstallLogger.Instance.Log(string.Format("An unknown error has occured while processing uninstall task {0}. MSI Return Code: {1}", uninstallTask.Description, result.ToString()), true,
                                    messageType: LogMessageType.Error);
                                return InstallResults.Failed;
                        }
                    }
                    else if (!string.IsNullOrEmpty(uninstallTask.TargetVersion))
                    {
                        InstallLogger.Instance.Log(string.Format("Upgrade code is not empty and a target version exists for task {0}. Using MSI API to enum all existing versions", uninstallTask.Description));

                        // As with install tasks, only the first related product returned is
                        // compared.
                        MsiProduct existingProduct = ProductController.FindRelatedMsiProducts(uninstallTask.UpgradeCode).FirstOrDefault();
                        if(existingProduct != null)
                        {
                            Version existingVersion = null;
                            Version targetVersion = null;
                            // Unlike the install check, a version that fails to parse here stops
                            // all uninstallation with Failed.
                            try
                            {
                                existingVersion = new Version(existingProduct.VersionString);
                                targetVersion = new Version(uninstallTask.TargetVersion);
                            }
                            catch(Exception ex)
                            {
                                InstallLogger.Instance.Log(string.Format("Error validating existing or target version.\r\n{0}", ex.Message),
                                    includeInUI: true,
                                    messageType: LogMessageType.Error);

                                InstallLogger.Instance.Log(ex.ToString(),
                                    messageType: LogMessageType.Error);

                                return InstallResults.Failed;
                            }

                            InstallLogger.Instance.Log(string.Format("Existing version {0}, TargetVersion {1}",
                                existingVersion.ToString(),
                                targetVersion.ToString()));

                            if (existingVersion < targetVersion)
                            {                                
                                InstallLogger.Instance.Log(string.Format("Existing version is lower than target version for task {0}. Attempting to uninstall product in task {0}. Please wait... ", uninstallTask.Description), true);
                                // The product code comes from the product that was found, not from
                                // Arguments.
                                var result = ProductController.UninstallMsiProduct(existingProduct.ProductCode);

                                // The log severity follows FailIfProductNotFound: Error when the
                                // flag is set, Warning when it is not.
                                InstallLogger.Instance.Log(string.Format("Uninstall task result for task {0} is {1}", uninstallTask.Description, result.ToString()),
                                    includeInUI: true,
                                    messageType: result == MsiReturnCodes.Success ? LogMessageType.Normal
                                                                         : (uninstallTask.FailIfProductNotFound ? LogMessageType.Error : LogMessageType.Warning));

                                // RebootRequired is accepted here without raising the reboot flag.
                                // Other failures stop the run only when FailIfProductNotFound is
                                // set, so that flag also governs failures that are not about a
                                // missing product.
                                if (result != MsiReturnCodes.Success && result != MsiReturnCodes.RebootRequired && uninstallTask.FailIfProductNotFound)
                                {
                                    return InstallResults.Failed;
                                }
                            }
                            else
                            {
                                InstallLogger.Instance.Log(string.Format("No need to uninstall {0} with version {1}.",
                                    existingProduct.InstalledProductName,
                                    existingProduct.VersionString));
                            }
                        }
                        else
                        {
                            // No installed product for the upgrade code means there is nothing to
                            // remove, so the task passes without failing.
                            InstallLogger.Instance.Log(string.Format("Unable to find ProductCode for UpgradeCode {0}",
                            uninstallTask.UpgradeCode));                        
                        }
                    }
                }
                else
                {
                    // Non-MSI tasks run PathToExe with Arguments; there is no download step on the
                    // uninstall side.
                    string fullyQualifiedPath = Utility.ResolveFullPath(uninstallTask.PathToExe);

                    if (!File.Exists(fullyQualifiedPath))
                    {
                        // Without FailIfProductNotFound, a missing uninstaller is treated like a
                        // missing product, and the task is skipped.
                        if (!uninstallTask.FailIfProductNotFound)
                        {
                            InstallLogger.Instance.Log(string.Format("Could not find the uninstaller process. Skipping..."),
                                includeInUI: true,
                                messageType: LogMessageType.Warning);

                            continue;
                        }

                        InstallLogger.Instance.Log(string.Format("Could not find the uninstaller process. Failed..."),
                       includeInUI: true,
                       messageType: LogMessageType.Error);
                        return InstallResults.Failed;
                    }

                    InstallLogger.Instance.Log(string.Format("Task {0} is not configured to use MSI API. Calling StartProcess with following arguments. Exe = {1}, Args = {2}, WorkingDir = {3}", 
                        uninstallTask.Description,
                        fullyQualifiedPath,
                        uninstallTask.Arguments,
                        Environment.CurrentDirectory));

                    InstallLogger.Instance.Log("Uninstall task started. Please wait...", true);
                    // ExitCode is read right after this call, with waitForExit passed as true.
                    Process uninstallerProcess = Utility.StartProcess(fullyQualifiedPath, uninstallTask.Arguments, waitForExit: true, workingDirectory: Environment.CurrentDirectory);

                    // Any nonzero exit code fails the whole uninstall pass.
                    if (uninstallerProcess.ExitCode != 0)
                    {
                        InstallLogger.Instance.Log(string.Format("Uninstall task {0} failed. Exit code: {1}", uninstallTask.Description, uninstallerProcess.ExitCode),
                            includeInUI: true,
                            messageType: LogMessageType.Error);
                        return InstallResults.Failed;
                    }

                    InstallLogger.Instance.Log(string.Format("Uninstall task {0} completed", uninstallTask.Description), true);
                }                
            }

            return InstallResults.Success;
        }
    }
}
