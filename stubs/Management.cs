// Stand-in for WMI (System.Management), a part of Windows that is not here. It answers only what
// KeyGenerator asks: the first processor's ProcessorId (16 hex digits) and the C: volume's
// VolumeSerialNumber (8 hex digits), both taken from this machine's /etc/machine-id, or from its
// host name where that file is missing.
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace System.Management
{
	public class PropertyData
	{
		public object Value;
	}

	public class ManagementObjectCollection : List<ManagementObject>
	{
	}

	public class ManagementObject
	{
		private string path;
		public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

		public ManagementObject(string path)
		{
			this.path = path;
		}

		public void Get()
		{
			if(path.StartsWith("win32_logicaldisk", StringComparison.OrdinalIgnoreCase))
				Properties["VolumeSerialNumber"] = new PropertyData { Value = MachineHex().Substring(16, 8) };
		}

		public object GetPropertyValue(string propertyName)
		{
			return Properties[propertyName].Value;
		}

		internal static string MachineHex()
		{
			string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
			if(id == "")
				id = Environment.MachineName;
			byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(id));
			return BitConverter.ToString(hash).Replace("-", "");
		}
	}

	public class ManagementClass
	{
		private string path;

		public ManagementClass(string path)
		{
			this.path = path;
		}

		public ManagementObjectCollection GetInstances()
		{
			ManagementObjectCollection instances = new ManagementObjectCollection();
			if(path.Equals("win32_Processor", StringComparison.OrdinalIgnoreCase))
			{
				ManagementObject cpu = new ManagementObject(path);
				cpu.Properties["ProcessorId"] = new PropertyData { Value = ManagementObject.MachineHex().Substring(0, 16) };
				instances.Add(cpu);
			}
			return instances;
		}
	}
}
