using System;
using System.Diagnostics;
using System.IO;

namespace InstallAssistant
{
    public static class Utility
    {
        /// <summary>
        /// Expands the %VARIABLES% in the expression.
        /// </summary>
        public static string ResolveExpression(string expression)
        {
            return Environment.ExpandEnvironmentVariables(expression);
        }

        /// <summary>
        /// Expands the path, then resolves it against the current directory when it is relative.
        /// </summary>
        public static string ResolveFullPath(string path)
        {
            return Path.GetFullPath(Path.Combine(Environment.CurrentDirectory, ResolveExpression(path)));
        }

        public static Process StartProcess(string fileName, string arguments, bool waitForExit, string workingDirectory)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = workingDirectory;

            Process process = Process.Start(startInfo);
            if (waitForExit)
            {
                process.WaitForExit();
            }

            return process;
        }
    }
}
