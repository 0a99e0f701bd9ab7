using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// The property of TObject a list is sorted on.
	/// </summary>
	internal class SortProperty<TObject>
	{
		public PropertyInfo Property { get; private set; }

		public SortProperty (PropertyInfo property)
		{
			Property = property;
		}
	}
}
