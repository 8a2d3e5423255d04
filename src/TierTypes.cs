/*
 * String constants naming the deployment tiers, so tier names avoid repeated literals.
 */
namespace InstallAssistant
{
    public static class TierTypes
    {
        public const string Web = "Web";
        public const string App = "App";
        public const string Data = "Data";
        public const string Reporting = "Reporting";
    }
}
