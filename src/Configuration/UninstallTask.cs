/*
 * Uninstall task settings; FailIfProductNotFound is false whenever the XML omits it.
 */
using System.Xml.Serialization;

namespace InstallAssistant.Configuration
{
  public class UninstallTask : InstallTaskBase
  {
    public UninstallTask()
    {
      FailIfProductNotFound = false;
    }

    [XmlAttribute("FailIfProductNotFound")]
    public bool FailIfProductNotFound { get; set; }
  }
}
