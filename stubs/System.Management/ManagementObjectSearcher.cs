// Stand-in for WMI (System.Management), which Mono leaves unimplemented, with only the members
// that InstallAssistant calls. It reads the class and the property names from the query: for
// Win32_OperatingSystem, Caption is this machine's PRETTY_NAME from /etc/os-release; any other
// class gives an empty collection.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string _query;

        public ManagementObjectSearcher(string query)
        {
            _query = query;
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            Match match = Regex.Match(_query, @"^\s*SELECT\s+(?<properties>.+?)\s+FROM\s+(?<class>\w+)", RegexOptions.IgnoreCase);

            if (match.Success && match.Groups["class"].Value.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                string[] names = match.Groups["properties"].Value.Split(',').Select(name => name.Trim()).ToArray();
                Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                if (names.Contains("*") || names.Contains("Caption", StringComparer.OrdinalIgnoreCase))
                {
                    properties["Caption"] = ReadOsRelease("PRETTY_NAME");
                }
                objects.Add(new ManagementObject(properties));
            }

            return new ManagementObjectCollection(objects);
        }

        private static string ReadOsRelease(string name)
        {
            string line = File.ReadAllLines("/etc/os-release").FirstOrDefault(l => l.StartsWith(name + "="));
            return line == null ? null : line.Substring(name.Length + 1).Trim('"');
        }
    }

    /// <summary>
    /// The real ManagementObjectCollection is also an ICollection and IDisposable, with Count; this
    /// stub can only be enumerated.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> _properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        public object GetPropertyValue(string propertyName)
        {
            // A property that is not held throws KeyNotFoundException here, while
            // System.Management throws ManagementException.
            return _properties[propertyName];
        }
    }
}
