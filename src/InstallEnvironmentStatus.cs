namespace InstallAssistant
{
	// Install Environment Statuses for testing environment stability during installs
	public enum InstallEnvironmentStatus
	{
		/// <summary>
		/// Pass is zero, so an unset status reads as Pass, not Fail.
		/// </summary>
		Pass,
		Warning,
		Fail
	}

}
