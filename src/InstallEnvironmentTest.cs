namespace InstallAssistant
{
	// Install Environment checks performed prior to running an install
	public enum InstallEnvironmentTest
	{
		/// <summary>
		/// Values follow member order; inserting members shifts any stored numeric values.
		/// </summary>
		UserSupported,
		OSSupported,
		ReportingSupported,
		IISSupported,
		DotNetFrameworkVersion35Supported,
		DotNetFrameworkVersion40Supported
	}

}
