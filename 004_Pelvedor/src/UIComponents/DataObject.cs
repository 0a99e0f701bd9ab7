using System;
using System.Collections.Generic;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// A piece of data by name and type, holding its elements by name (e.g. a data source's tables,
	/// each a list of rows).
	/// </summary>
	internal class DataObject : IDisposable
	{
		internal DataObject(string name, string type)
		{
			Name = name;
			Type = type;
		}

		internal string Name { get; private set; }

		internal string Type { get; private set; }

		internal Dictionary<string, object> Elements { get; } = new Dictionary<string, object>();

		public void Dispose()
		{
			Elements.Clear();
		}
	}
}
