/*
 * Three-level validation outcome, ordered from Success (0) to Fail (2).
 */
namespace InstallAssistant
{
    public enum ValidateResults
    {
        Success,
        Warning,
        Fail
    }
}
