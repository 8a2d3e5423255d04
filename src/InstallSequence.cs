namespace InstallAssistant
{
	// defines the various install sequence functions that are applicable for at release
	public enum InstallSequence
	{
		/// <summary>
		/// None is zero, so an unset sequence step defaults to None.
		/// </summary>
		None,
		BeforeInstall,
		AfterInstall,
		BeforeUnInstall,
		AfterUnInstall,
		BeforeHotfix,
		AfterHotfix,
		BeforeUpgrade,
		AfterUpgrade
	}
}
