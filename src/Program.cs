using System.IO;
using System.Xml.Serialization;
using InstallAssistant.Configuration;

namespace InstallAssistant
{
    public static class Program
    {
        /// <summary>
        /// Runs the setup XML named by the first argument, InstallerConfiguration.xml in the current
        /// folder when none is given.
        /// </summary>
        public static void Main(string[] args)
        {
            string configurationPath = args.Length > 0 ? args[0] : "InstallerConfiguration.xml";

            using (StreamReader reader = new StreamReader(configurationPath))
            {
                InstallEngineLite.Configuration = (InstallerConfiguration)new XmlSerializer(typeof(InstallerConfiguration)).Deserialize(reader);
            }

            InstallEngineLite.Execute();
        }
    }
}
