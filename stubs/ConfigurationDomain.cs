// Stand-in for the controller SDK's configuration database: each domain is a CFG file in the
// virtual controller's folder (MOC is MOC.cfg).
using System.Collections.Generic;
using System.IO;

namespace DRAVEVIO.Robotics.Controllers.ConfigurationDomain
{
	public class ConfigurationDatabase
	{
		private readonly string folder;
		private readonly Dictionary<string, Domain> domains = new Dictionary<string, Domain>();

		internal ConfigurationDatabase(string folder)
		{
			this.folder = folder;
		}

		public Domain this[string domainName]
		{
			get
			{
				Domain domain;
				if (!domains.TryGetValue(domainName, out domain))
				{
					string path = Path.Combine(folder, domainName + ".cfg");
					if (!File.Exists(path))
						throw new GenericControllerException("No domain " + domainName);
					domain = new Domain(VirtualControllerFiles.ReadCfg(path));
					domains[domainName] = domain;
				}
				return domain;
			}
		}

		public Domain MotionControl { get { return this["MOC"]; } }

		/// <summary>
		/// path is {domain, type, instance, attribute}; a missing attribute reads "".
		/// </summary>
		public string Read(params string[] path)
		{
			return (string)this[path[0]][path[1]][path[2]][path[3]];
		}
	}

	public class Domain
	{
		private readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> types;

		internal Domain(Dictionary<string, Dictionary<string, Dictionary<string, string>>> types)
		{
			this.types = types;
		}

		public Type this[string typeName]
		{
			get
			{
				Dictionary<string, Dictionary<string, string>> instances;
				if (!types.TryGetValue(typeName, out instances))
					throw new GenericControllerException("No type " + typeName);
				return new Type(typeName, instances);
			}
		}
	}

	public class Type
	{
		private readonly string name;
		private readonly Dictionary<string, Dictionary<string, string>> instances;

		internal Type(string name, Dictionary<string, Dictionary<string, string>> instances)
		{
			this.name = name;
			this.instances = instances;
		}

		public Instance this[string instanceName]
		{
			get
			{
				Dictionary<string, string> attributes;
				if (instanceName == null || !instances.TryGetValue(instanceName, out attributes))
					throw new GenericControllerException("No instance " + instanceName + " of " + name);
				return new Instance(attributes);
			}
		}

		public Instance[] GetObjects()
		{
			var objects = new List<Instance>();
			foreach (Dictionary<string, string> attributes in instances.Values)
				objects.Add(new Instance(attributes));
			return objects.ToArray();
		}
	}

	public class Instance
	{
		private readonly Dictionary<string, string> attributes;

		internal Instance(Dictionary<string, string> attributes)
		{
			this.attributes = attributes;
		}

		public object this[string attribute]
		{
			get
			{
				string value;
				return attributes.TryGetValue(attribute, out value) ? value : string.Empty;
			}
		}
	}
}
