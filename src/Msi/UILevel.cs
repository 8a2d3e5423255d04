/*
 * Windows Installer UI levels, numbered from 2 to match the native values.
 */
namespace InstallAssistant.Msi
{
    public enum UILevel
    {
        None = 2,
        Basic = 3,
        Reduced = 4,
        Full = 5
    }
}
