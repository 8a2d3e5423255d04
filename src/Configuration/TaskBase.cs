/*
 * Base classes for serialized task settings. TaskBase holds the executable path, arguments,
 * description and group, and InstallTaskBase adds installer settings. The constructors set the
 * values kept when the XML omits an attribute: Enabled true and SupressReboot true.
 */
using System.Xml.Serialization;

namespace InstallAssistant.Configuration
{
  public class TaskBase
  {
    [XmlAttribute("PathToExe")] 
    public string PathToExe { get; set; }

    [XmlAttribute("Arguments")] 
    public string Arguments { get; set; }

    [XmlAttribute("Description")] 
    public string Description { get; set; }

    [XmlAttribute("Group")] 
    public string Group { get; set; }

    /// <summary>
    /// With no XmlAttribute, XmlSerializer maps Enabled to a child element, not an attribute.
    /// </summary>
    public bool Enabled { get; set; }

    public TaskBase()
    {
      Enabled = true;
    }
  }

  public class InstallTaskBase : TaskBase
  {
    public InstallTaskBase()
    {
      SupressReboot = true;
    }

    [XmlAttribute("SupressReboot")]
    public bool SupressReboot { get; set; }

    [XmlAttribute("UpgradeCode")]
    public string UpgradeCode { get; set; }

    [XmlAttribute("UseMsiExec")]
    public bool UseMsiExec { get; set; }

    [XmlAttribute("DownloadUrl")]
    public string DownloadUrl { get; set; }

    [XmlAttribute("TargetVersion")]
    public string TargetVersion { get; set; }
  }
}
