namespace InstallAssistant
{
	// defines the various formatting types used when logging information to the log file
	public enum LogMessageType
	{
		/// <summary>
		/// Success is zero, so an unset message type reads as Success.
		/// </summary>
		Success,
		Error,
		Warning, 
		Normal
	}

}
