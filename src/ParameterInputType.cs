using System;

namespace InstallAssistant
{
    /// <summary>
    /// Advisory flags for input validation in the UI.
    /// </summary>
    [Flags]
    public enum ParameterInputType : uint
    {
        /// <summary>
        /// No specific format. 
        /// </summary>
        Generic = 0, 
        /// <summary>
        /// A command line executable that must be on the Path folder.
        /// </summary>
        CommandLineTarget = 1, 
        /// <summary>
        /// A commandline parameter string that does not include the target executable.
        /// </summary>
        CommandLineArgs = 2, 
        /// <summary>
        /// A fully qualified command line including the target executable.
        /// </summary>
        CommandLine = CommandLineTarget | CommandLineArgs, 

        /// <summary>
        /// A full drive + folder + filename + extension
        /// </summary>
        FilePath = 4, 
        /// <summary>
        /// A full drive + folder
        /// </summary>
        FolderPath = 8, 
        /// <summary>
        /// Each value is a distinct bit, so kinds can be combined with bitwise OR like CommandLine;
        /// a new kind needs the next unused power of two, here 4096.
        /// </summary>
        FileMask = 16, 
        
        /// <summary>
        /// The numeric value stays a separate bit even though the name is spelled as it stands;
        /// renaming it breaks any code that refers to it by name.
        /// </summary>
        LoginId = 32,
        Passwurd = 64,
        
        LogMessage = 128,
        SqlCmdParameterName = 256,
        SqlCmdParameterValue = 512,
        SqlCmdText = 1024,
        DelimitedString = 2048,
    }
}
