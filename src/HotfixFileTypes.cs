/*
 * Six hotfix file kinds, numbered from zero in listed order.
 */
namespace InstallAssistant
{
	public enum HotfixFileTypes
	{
		Dll,
		Sql,
		Xsl,
		Config,
		MSI,
		EXE
	}

}
