// Stands in for WMI (System.Management), which Windows serves and these machines lack. It knows
// one class, Win32_Processor, read from /proc/cpuinfo; any other class has no instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace System.Management
{
    public class ManagementClass
    {
        // The fields of /proc/cpuinfo that name a processor on x86 and on Arm; speeds and core
        // numbers are left out, so the same machine always gives the same identifier.
        private static readonly string[] ProcessorFields =
        {
            "vendor_id", "cpu family", "model", "model name", "stepping",
            "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision"
        };

        private string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> instances = new List<ManagementObject>();
            if (path == "Win32_Processor")
            {
                ManagementObject processor = new ManagementObject();
                processor.Properties.Set("ProcessorId", ReadProcessorId());
                instances.Add(processor);
            }
            return new ManagementObjectCollection(instances);
        }

        /// <summary>
        /// The first processor's identifying fields, hashed to 16 hex digits as WMI shows a
        /// ProcessorId; null when /proc/cpuinfo names none of them.
        /// </summary>
        private static string ReadProcessorId()
        {
            StringBuilder identity = new StringBuilder();
            foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
            {
                if (line.Trim() == "")
                {
                    if (identity.Length > 0)
                        break; // the end of the first processor's block
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon > 0 && Array.IndexOf(ProcessorFields, line.Substring(0, colon).Trim()) >= 0)
                    identity.Append(line.Trim()).Append('\n');
            }
            if (identity.Length == 0)
                return null;
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(identity.ToString()));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> instances;

        internal ManagementObjectCollection(List<ManagementObject> instances)
        {
            this.instances = instances;
        }

        public IEnumerator GetEnumerator()
        {
            return instances.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private PropertyDataCollection properties = new PropertyDataCollection();

        public PropertyDataCollection Properties
        {
            get { return properties; }
        }
    }

    public class PropertyDataCollection
    {
        private Dictionary<string, PropertyData> byName = new Dictionary<string, PropertyData>();

        public PropertyData this[string propertyName]
        {
            get { return byName[propertyName]; }
        }

        internal void Set(string propertyName, object value)
        {
            byName[propertyName] = new PropertyData(value);
        }
    }

    public class PropertyData
    {
        private object value;

        internal PropertyData(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}
