using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The containers of the classes of content, by class name; a container is made on first use.
	/// </summary>
	internal class ClassContainerCollection
	{
		readonly Dictionary<string, ClassContainer> containers = new Dictionary<string, ClassContainer>();

		internal ClassContainer this[string className]
		{
			get
			{
				lock (containers)
				{
					ClassContainer container;
					if (!containers.TryGetValue(className, out container))
						containers[className] = container = new ClassContainer();
					return container;
				}
			}
		}
	}
}
