namespace InstallAssistant
{
   // Install/UnInstall functions return an enum value indicating the pass or fail result or it a reboot is required
   public enum InstallResults
   {
	   /// <summary>
	   /// Success is zero, so a default, unassigned result reads as success.
	   /// </summary>
	   Success,
	   Failed,
	   Warning,
	   RebootRequired
   }

}
