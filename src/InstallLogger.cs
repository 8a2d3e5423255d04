/*
 * Provides one shared logger that timestamps each message, writes it through
 * System.Diagnostics.Trace to a log file and the console, and raises LogMessageWritten for
 * messages flagged for the UI. The static constructor creates the instance and opens
 * InstallLog.txt; assigning LogFileName closes that file's listener and rebuilds the listeners for
 * the new file.
 */
using System;
using System.Diagnostics;

namespace InstallAssistant
{
    public sealed class InstallLogger
    {
        public event EventHandler<LogEventArgs> LogMessageWritten;
        private static readonly InstallLogger _logger;
        private static string _logFileName;
        public static string LogFileName
        {
            get { return InstallLogger._logFileName; }
            set {
                InstallLogger._logFileName = value;
                // Because the listeners are rebuilt here, messages written after the assignment go
                // to the new file only.
                SetupLogFile();
            }
        }

        InstallLogger() { }

        public static InstallLogger Instance
        {
            get
            {
                return InstallLogger._logger;
            }
        }

        static InstallLogger()
        {
            InstallLogger._logger = new InstallLogger();
            InstallLogger._logFileName = "InstallLog.txt";
            SetupLogFile();
        }

        public void Log(string message, bool includeInUI = false, LogMessageType messageType = LogMessageType.Normal)
        {
            Trace.WriteLine(string.Format("{0}: {1}", DateTime.Now.ToString(), message));

            // Messages not flagged for the UI, or logged while there is no subscriber, reach only
            // the Trace listeners.
            if (includeInUI && LogMessageWritten != null)
            {
                LogMessageWritten(this, new LogEventArgs(message, messageType));
            }
        }
        private static void SetupLogFile()
        {
            // Close the text file listener of an earlier log file, then clear out all default listeners:
            if (Trace.Listeners["TextLogger"] != null) { Trace.Listeners["TextLogger"].Close(); }
            // Clear also removes the default listener, so only the two listeners added below
            // receive output.
            Trace.Listeners.Clear();

            // Add listener (to log the content of messages to a text file):
            TextWriterTraceListener twtl_TextFile = new TextWriterTraceListener(InstallLogger.LogFileName);
            twtl_TextFile.Name = "TextLogger";

            // To add a listener for console output:
            ConsoleTraceListener ctl_Console = new ConsoleTraceListener(false);

            // Add listeners:
            Trace.Listeners.Add(twtl_TextFile);
            Trace.Listeners.Add(ctl_Console);
            // AutoFlush writes each line out immediately instead of buffering it.
            Trace.AutoFlush = true;
        }
    }
}
