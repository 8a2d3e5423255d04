namespace InstallAssistant
{
	// get domain or workgroup name and join status
	public enum NetJoinStatus
	{
		/// <summary>
		/// Order gives values 0 to 3, matching the Win32 NETSETUP_JOIN_STATUS values.
		/// </summary>
		NetSetupUnknownStatus,
		NetSetupUnjoined,
		NetSetupWorkgroupName,
		NetSetupDomainName
	}

}
