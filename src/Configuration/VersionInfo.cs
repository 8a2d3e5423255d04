using System;
using System.Xml.Serialization;

namespace InstallAssistant.Configuration
{
  /// <summary>
  /// Basic class for parsing and comparing versions consisting of four digits.
  /// </summary>
  public class VersionInfo : IComparable
  {
    private int _major;
    private int _minor;
    private int _revision;
    private int _build;

    [XmlAttribute("Major")]
    public int Major
    {
      get { return _major; }
      set { _major = value; }
    }

    [XmlAttribute("Minor")]
    public int Minor
    {
      get { return _minor; }
      set { _minor = value; }
    }

    [XmlAttribute("Revision")]
    public int Revision
    {
      get { return _revision; }
      set { _revision = value; }
    }

    [XmlAttribute("Build")]
    public int Build
    {
      get { return _build; }
      set { _build = value; }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="VersionInfo"/> class.
    /// </summary>
    public VersionInfo() { }

    /// <summary>
    /// Parses the specified version into a VersionInfo object
    /// </summary>
    /// <param name="version">String value of the version to parse.</param>
    /// <returns>VersionInfo object parsed from version string</returns>
    /// <remarks>Ex: 4.0.0.0</remarks>
    public static VersionInfo Parse(string version)
    {
      try
      {
        //Make sure period is used between numbers
        version = version.Replace(',', '.');

        string[] versionBits = version.Split(new char[] { '.' });

        VersionInfo ret = new VersionInfo();

        int i = -1;
        if ((++i) < versionBits.Length) { ret.Major = int.Parse(versionBits[i]); }
        if ((++i) < versionBits.Length) { ret.Minor = int.Parse(versionBits[i]); }
        if ((++i) < versionBits.Length) { ret.Revision = int.Parse(versionBits[i]); }
        if ((++i) < versionBits.Length) { ret.Build = int.Parse(versionBits[i]); }

        return ret;
      }
      catch (Exception exc)
      {
        // Any failure (null input, a non-numeric part, an int overflow) is rethrown as
        // ArgumentException with the original as inner exception.
        throw new ArgumentException(string.Format("The version string '{0}' is not a supported format.  The format must be X.X.X.X where X is an integer value.", version), "version", exc);
      }
    }

    /// <summary>
    /// Converts the property values to a single numeric value for comparison.
    /// </summary>
    /// <returns>Converted numeric value for version comparison</returns>
    public int ToInteger()
    {
      return (this._major   * 1000)
           + (this._minor   *  100)
           + (this._revision*   10)
           + this._build;
    }

    /// <summary>
    /// Converts the version information into a string array
    /// </summary>
    /// <returns>String array of version information</returns>
    public string[] ToStringArray()
    {
      return new String[] {
        this._major.ToString(),
        this._minor.ToString(),
        this._revision.ToString(),
        this._build.ToString()
      };
    }

    /// <summary>
    /// Converts the version information into a character array
    /// </summary>
    /// <returns>Character array of version information</returns>
    public char[] ToCharArray()
    {
      return new Char[] {
        Convert.ToChar(this._major),
        Convert.ToChar(this._minor),
        Convert.ToChar(this._revision),
        Convert.ToChar(this._build)
      };
    }

    /// <summary>
    /// Parses object property values into a string
    /// </summary>
    /// <returns>String representation of the object</returns>
    /// <remarks>Returns X.X.X.X</remarks>
    public override string ToString()
    {
      return string.Format("{0}.{1}.{2}.{3}", this._major, this._minor, this._revision, this._build);
    }

    /// <summary>
    /// Parses object property values into a string
    /// </summary>
    /// <returns>String representation of the object</returns>
    public string ToString(string format)
    {
      // The format receives Major, Minor, Revision, Build as {0} to {3}.
      return string.Format(format, this._major, this._minor, this._revision, this._build);
    }

    /// <summary>
    /// Compares the current instance with another object of the same type.
    /// </summary>
    /// <param name="obj">An object to compare with this instance.</param>
    /// <returns>1 if this instance is higher, -1 if lower, 0 if equal.</returns>
    public int CompareTo(object obj)
    {
      if (obj == null) { throw new ArgumentNullException("Parameter 'obj' cannot be null."); }

      VersionInfo compareTo = null;

      //If a string is passed in.. convert it to a VersionInfo object
      if (obj is string)
      {
        // A string argument is parsed first, so a malformed string throws ArgumentException from
        // Parse.
        compareTo = VersionInfo.Parse(obj as string);
      }
      else
      {
        compareTo = obj as VersionInfo;
      }

      // Any type other than string or VersionInfo ends up null here and is rejected.
      if (compareTo == null) { throw new ArgumentException("Object type must be a version string or VersionInfo object", "obj"); }

      // The parts are compared in order, so a part of 10 or more can't spill into the one above.
      int order = this._major.CompareTo(compareTo._major);
      if (order == 0) { order = this._minor.CompareTo(compareTo._minor); }
      if (order == 0) { order = this._revision.CompareTo(compareTo._revision); }
      if (order == 0) { order = this._build.CompareTo(compareTo._build); }

      if (order > 0)
      {
        return 1;
      }
      else if (order < 0)
      {
        return -1;
      }

      return 0;

    }
  }
}
