/*
 * Root object that the XML configuration is read into: the application title and icon path as
 * attributes, plus the lists of uninstall and install tasks, each element named after its task
 * type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace InstallAssistant.Configuration
{
  public class InstallerConfiguration
  {
    [XmlArrayItem("UninstallTask")]
    public List<UninstallTask> UninstallTasks { get; set; }

    [XmlArrayItem("InstallTask")]
    public List<InstallTask> InstallTasks { get; set; }

    [XmlAttribute("applicationTitle")]
    public string ApplicationTitle { get; set; }

    [XmlAttribute("applicationIconPath")]
    public string ApplicationIconPath { get; set; }
  }
}
