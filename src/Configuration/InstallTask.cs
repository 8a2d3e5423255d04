/*
 * Defines the XML-bound install task and its prerequisite checks, and decides whether each
 * prerequisite is already met on the machine. PrerequisiteTask.ValidateInstallation expands
 * ValueToCheck. Then, by PrerequisiteType, it reads a file's version, a registry value or the
 * operating system caption, and tests that against each semicolon-separated entry of TargetValue,
 * stopping at the first match. Version tests go through CompareVersion, which obeys MajorMinorOnly
 * and AllowHigherValue, and file versions are first made into four-part strings by
 * GetVersionString. The result is kept in _installed, so Installed only reflects the most recent
 * ValidateInstallation call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.Win32;
using System.Management;
using System.Linq;

namespace InstallAssistant.Configuration
{
  /// <summary>
  /// Each prerequisite in PrerequisiteTasks is read from and written to an element named
  /// PrerequisiteTask.
  /// </summary>
  public class InstallTask:InstallTaskBase
  {
    [XmlAttribute("UIVisible")]
    public bool UIVisible { get; set; }

    [XmlArrayItem("PrerequisiteTask")]
    public List<PrerequisiteTask> PrerequisiteTasks { get; set; }
  }

  public class PrerequisiteTask : InstallTaskBase
  {
    [XmlAttribute("PrerequisiteType")]
    public PrerequisiteType PrerequisiteType { get; set; }

    [XmlAttribute("TargetValue")]
    public string TargetValue { get; set; }

    [XmlAttribute("AllowHigherValue")]
    public bool AllowHigherValue { get; set; }

    [XmlAttribute("MajorMinorOnly")]
    public bool MajorMinorOnly { get; set; }

    [XmlAttribute("ValueToCheck")]
    public string ValueToCheck { get; set; }

    /// <summary>
    /// Set only by ValidateInstallation; it stays false until that method runs and sets it.
    /// </summary>
    private Boolean _installed = false;

    public Boolean Installed
    {
      get { return _installed; }
    }

    /// <summary>
    /// Returns Warning when either input is blank, the type is unhandled or any exception escapes a
    /// check, Pass when some target matches, and Fail otherwise.
    /// </summary>
    public InstallEnvironmentStatus ValidateInstallation()
    {
      // Whitespace-only values count as missing, so such a task goes to the Warning branch below.
      if (!string.IsNullOrWhiteSpace(ValueToCheck) && (!string.IsNullOrWhiteSpace(TargetValue)))
      {
        var expandedValueToCheck = Utility.ResolveExpression(ValueToCheck);
        // Cleared here so that a Pass from an earlier call can't carry into this one.
        _installed = false;
        try
        {
          switch (PrerequisiteType)
          {
            case PrerequisiteType.File:
              // A missing file leaves _installed false, so the check returns Fail.
              if (System.IO.File.Exists(expandedValueToCheck))
              {
                // Built from the numeric version parts, for example 10.0.19041.1, so
                // CompareVersion always gets four components.
                var installedVersion = FileVersionInfo.GetVersionInfo(expandedValueToCheck).GetVersionString();

                // With TargetValue "4.0;5.0", each entry is tried in turn and empty entries are
                // dropped.
                foreach (var targetVersion in TargetValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                  InstallLogger.Instance.Log(String.Format("Prerequisite task {0}, {1} has a version of {2}.",
                    Description,
                    expandedValueToCheck,
                    installedVersion),
                    false,
                    LogMessageType.Normal);
                  // A target that isn't a version makes CompareVersion log and return false, so
                  // the loop just moves to the next entry.
                  _installed = CompareVersion(installedVersion, targetVersion);

                  if (_installed)
                    break;
                }
              }
              break;
            case PrerequisiteType.Registry:
              //Break up the registry key
              var valueName = "";
              // The last segment is the value name; "HKEY_LOCAL_MACHINE\Soft\Ver" gives value
              // name "Ver" and path "HKEY_LOCAL_MACHINE\Soft".
              var keyParts = expandedValueToCheck.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
              // A path with no backslash makes the Substring below throw, which the outer catch
              // turns into Warning.
              if (keyParts != null && keyParts.Length > 0)
                valueName = keyParts[keyParts.Length - 1];

              //Trim the key and value
              var keyPath = expandedValueToCheck.Substring(0, expandedValueToCheck.LastIndexOf('\\'));
              //Get the current value of the property being requested
              var registryValue = Microsoft.Win32.Registry.GetValue(keyPath, valueName, "N/A") as String;

              // registryValue is "N/A" when the value name is absent, and null when the key is
              // absent or the value isn't a string.
              foreach (var targetVersion in TargetValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
              {
                // Constructing a Version here only tests whether the target parses: "1.2" is
                // compared as a version, "abc" as text.
                try
                {
                  //We can use the version to make the determination 
                  new Version(targetVersion);

                  // If the target parses but registryValue doesn't, for example "N/A",
                  // CompareVersion returns false and no text match is tried.
                  _installed = CompareVersion(registryValue, targetVersion);
                }
                catch
                {
                  InstallLogger.Instance.Log(String.Format("Prerequisite task {0}, tarvet value {1} is not a version.  Comparing as case insensitive match string.",
                          this.Description,
                          targetVersion),
                      false,
                      LogMessageType.Normal);

                  // A null registryValue makes this throw, and the outer catch then returns
                  // Warning.
                  _installed = registryValue.Equals(targetVersion, StringComparison.OrdinalIgnoreCase);
                }

                // Logged once per target tried, so a list of targets leaves one line for each.
                InstallLogger.Instance.Log(String.Format("Prerequisite task {0}, {1} does{2} match {3}.",
                          this.Description,
                          registryValue,
                          _installed ? string.Empty : "n't",
                          targetVersion),
                      false,
                      LogMessageType.Normal);

                if (_installed)
                  break;
              }
              break;
            case PrerequisiteType.OS:
              // If the query returns no object, FirstOrDefault yields null, and the exception is
              // reported as Warning by the outer catch.
              var osCaption = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().FirstOrDefault().GetPropertyValue("Caption") as String;

              foreach (var targetOs in TargetValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
              {
                // Case-sensitive substring test: the target "Windows 10" matches the caption
                // "Microsoft Windows 10 Pro".
                _installed = osCaption.Contains(targetOs);
                InstallLogger.Instance.Log(String.Format("Prerequisite task {0}, {1} does{2} contain {3}.",
                                                            Description,
                                                            osCaption,
                                                            _installed ? string.Empty : "n't",
                                                            targetOs),
                                                            false,
                                                            LogMessageType.Normal);

                if (_installed)
                  break;
              }
              break;
            default:
              // Reached for any PrerequisiteType other than File, Registry or OS; _installed stays
              // false.
              InstallLogger.Instance.Log(String.Format("Prerequisite task {0} has an invalid PrerequisiteType {1}.",
                                                        Description,
                                                        PrerequisiteType),
                                                        false,
                                                        LogMessageType.Normal);
              return InstallEnvironmentStatus.Warning;
          }
        }
        catch (Exception exc)
        {
          // Exceptions are logged in full and reported as Warning, not Fail.
          InstallLogger.Instance.Log(exc.ToString(),
                                      false,
                                      LogMessageType.Normal);
          return InstallEnvironmentStatus.Warning;
        }
      }
      else
      {
        // _installed is not reset on this path, so Installed keeps the value from an earlier call.
        InstallLogger.Instance.Log(String.Format("Prerequisite task {0} cannot be validated. ValueToCheck={1}, TargetValue={2}.",
                                                  Description,
                                                  ValueToCheck,
                                                  TargetValue),
                                                  false,
                                                  LogMessageType.Normal);
        return InstallEnvironmentStatus.Warning;
      }

      if (_installed)
        InstallLogger.Instance.Log(String.Format("Prerequisite {0} validated.", Description), false, LogMessageType.Normal);

      return _installed ? InstallEnvironmentStatus.Pass : InstallEnvironmentStatus.Fail;
    }

    private Boolean CompareVersion(String installedVersion, String requiredVersion)
    {
      try
      {
        // Null, "N/A", "4" or any non-numeric part throw here; the catch turns that into false.
        Version installed_version = new Version(installedVersion);
        Version required_version = new Version(requiredVersion);


        if (MajorMinorOnly) //Ignore Revision and Build
        {
          if (AllowHigherValue)
          {
            //If this is the same major version, check the minor version
            if (required_version.Major == installed_version.Major)
              return installed_version.Minor >= required_version.Minor;

            return installed_version.Major > required_version.Major;
          }

          return required_version.Major == installed_version.Major && required_version.Minor == installed_version.Minor;
        }
        else //Include Revision and Build
        {
          if (AllowHigherValue)
          {
            return installed_version >= required_version;
          }

          return installed_version == required_version;
        }
      }
      catch (Exception exc)
      {
        InstallLogger.Instance.Log(String.Format("{0} or {1} is not a valid version.  Must be format of xx.yy.zz.zz where z is optional", installedVersion, requiredVersion), false, LogMessageType.Normal);
        InstallLogger.Instance.Log(exc.ToString(), false, LogMessageType.Normal);
        return false;
      }
    }
  }

  static public class Extensions
  {
    /// <summary>
    /// Uses the numeric File*Part fields, not the FileVersion text, so the result is always four
    /// dot-separated integers.
    /// </summary>
    static public String GetVersionString(this FileVersionInfo file)
    {
      return string.Format("{0}.{1}.{2}.{3}", file.FileMajorPart, file.FileMinorPart, file.FileBuildPart, file.FilePrivatePart);
    }
  }
}
