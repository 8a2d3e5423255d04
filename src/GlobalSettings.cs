namespace InstallAssistant
{
	// defines the various settings contained in the global settings
	public enum GlobalSettings
	{
		/// <summary>
		/// Values follow member order, so an unset setting reads as ReleaseVersion.
		/// </summary>
		ReleaseVersion,
		ReleasePath,
		AppDataFolder,
		ShowValidateAfterInstall,
		ShowSignAfterInstall
	}
}
