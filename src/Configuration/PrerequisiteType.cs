/*
 * Kinds of prerequisite check; None is the zero default.
 */
namespace InstallAssistant.Configuration
{
    public enum PrerequisiteType
    {
        None,
        Registry,
        File,
        OS
    }
}
