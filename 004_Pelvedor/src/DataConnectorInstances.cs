using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The connectors shared by name: one of each registered name, made when first asked for.
	/// </summary>
	internal static class DataConnector
	{
		static readonly Dictionary<string, object> instances = new Dictionary<string, object>();

		/// <summary>
		/// The shared connector registered under the name; null for a name nothing is registered under.
		/// </summary>
		internal static object GetInstance(string name)
		{
			lock (instances) {
				object instance;
				if (!instances.TryGetValue(name, out instance)) {
					var type = Widget.GetDataConnectorType(name);
					if (type == null)
						return null;
					instances[name] = instance = Activator.CreateInstance(type, true);
				}
				return instance;
			}
		}
	}
}
