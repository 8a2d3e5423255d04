namespace InstallAssistant
{
	// defines the various selectable install types
	public enum InstallType
	{
		/// <summary>
		/// None is zero, so no selection defaults to None.
		/// </summary>
		None,
		NewInstall, 
		Upgrade,
		Hotfix
	}

}
