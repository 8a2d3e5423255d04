namespace InstallAssistant
{
   // Release installation status used to determine if a install/unst is an upgrade or new version install
   public enum InstallStatus
   {
	   /// <summary>
	   /// None is zero, so an undetermined status defaults to None.
	   /// </summary>
	   None,
	   NewInstall,
	   Upgrade,
	   Installed
   }

}
