using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Values shared by the items that use the container, known by its id: the defaults of their
	/// settings.
	/// </summary>
	internal class ApplicationDataContainer
	{
		internal ApplicationDataContainer(string id)
		{
			Id = id;
		}

		internal string Id { get; private set; }

		/// <summary>
		/// The value of each setting an item of the container does not set itself, by name.
		/// </summary>
		internal Dictionary<string, object> DefaultValues { get; } = new Dictionary<string, object>();
	}
}
