using System;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The definitions an item can reach: its own web services and those of the items it is in.
	/// </summary>
	internal class ApplicationItemDocument
	{
		readonly ApplicationItem item;

		internal ApplicationItemDocument(ApplicationItem item)
		{
			this.item = item;
		}

		/// <summary>
		/// The web service of the id; null when none of the items has it.
		/// </summary>
		internal object FindInstance(Guid id)
		{
			for (var current = item; current != null; current = current.Parent)
			{
				var source = (current.DataSources ?? Enumerable.Empty<ApplicationItem>().ToList()).FirstOrDefault(s => s.Id == id);
				if (source != null)
					return new AMWebservice(source);
			}
			return null;
		}
	}
}
