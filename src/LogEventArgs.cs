/*
 * Carries one UI-bound log message and its severity from InstallLogger.Log to LogMessageWritten
 * subscribers; both fields are set once.
 */
using System;

namespace InstallAssistant
{
    public class LogEventArgs
        : EventArgs
    {
        public readonly string LogEntry;
        public readonly LogMessageType MessageType;

        public LogEventArgs(
            string logEntry,
            LogMessageType messageType)
        {
            this.LogEntry = logEntry;
            this.MessageType = messageType;
        }
    }
}
