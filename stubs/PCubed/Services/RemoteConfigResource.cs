// Stand-in for the PCubed SDK: one named remote config, a set of string values.
using System.Collections.Generic;
using System.Linq;

namespace MelriLor.PCubed.Services
{
	public class RemoteConfigResource
	{
		internal RemoteConfigResource(string name, IDictionary<string, string> data)
		{
			Name = name;
			ResourceData = data;
		}

		public string Name { get; private set; }
		public IDictionary<string, string> ResourceData { get; private set; }

		public object GetResourceValue(string key, object defaultValue)
		{
			string value;
			return ResourceData.TryGetValue(key, out value) ? value : defaultValue;
		}

		public override string ToString()
		{
			return Name + ": " + string.Join(", ", ResourceData.Select(p => p.Key + "=" + p.Value).ToArray());
		}
	}
}
