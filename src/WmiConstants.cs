/*
 * WMI class, method and property names, mostly for Reporting Services, kept as constants so every
 * query uses one spelling.
 */
namespace InstallAssistant
{
    public static class WmiConstants
    {
        public const string InstanceName = "InstanceName";
        public const string PathName = "PathName";
        public const string DatabaseName = "DatabaseName";

        /// <summary>
        /// Reporting Services WMI class whose GetReportServerUrls method returns URLs for each
        /// application.
        /// </summary>
        public const string MSReportServer_ConfigurationSetting = "MSReportServer_ConfigurationSetting";
        public const string GetReportServerUrls = "GetReportServerUrls";
        public const string ReportManager = "ReportManager";
        public const string ReportServerWebService = "ReportServerWebService";
        public const string ReportManagerUrl = "ReportManagerUrl";
        public const string ReportServerUrl = "ReportServerUrl";

        /// <summary>
        /// Reporting Services WMI class describing an installed instance.
        /// </summary>
        public const string MSReportServer_Instance = "MSReportServer_Instance";
    }
}
