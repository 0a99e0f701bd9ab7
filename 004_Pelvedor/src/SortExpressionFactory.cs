using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Finds the properties a list of TObject can be sorted on.
	/// </summary>
	internal static class SortExpressionFactory<TObject>
	{
		/// <summary>
		/// The sort property named by the pair's key, looked up on the type of the items held
		/// (their own type, which may derive from TObject); null when there is no such property.
		/// </summary>
		internal static SortProperty<TObject> CreateIndependentInstance (IList<TObject> data, KeyValuePair<string, SortDirection> sortProperty)
		{
			if (string.IsNullOrEmpty (sortProperty.Key))
				return null;
			var type = ItemType (data);
			var property = type.GetProperty (sortProperty.Key);
			return property == null ? null : new SortProperty<TObject> (property);
		}

		/// <summary>
		/// Every readable property of the items whose values can be compared.
		/// </summary>
		internal static ICollection<SortProperty<TObject>> CreatePropertyInstances (ICollection<TObject> data)
		{
			var type = ItemType (data);
			return type.GetProperties ()
				.Where (p => p.CanRead && p.GetIndexParameters ().Length == 0 && typeof(IComparable).IsAssignableFrom (p.PropertyType))
				.Select (p => new SortProperty<TObject> (p))
				.ToList ();
		}

		/// <summary>
		/// Gives the default sort expressions that have no property yet the first of the given
		/// properties; false when there is none.
		/// </summary>
		internal static bool TryApplyDefaultSort (ICollection<SortProperty<TObject>> sortProperties, Collection<SortExpression<TObject>> sortExpressions)
		{
			var first = sortProperties.FirstOrDefault ();
			if (first == null)
				return false;
			foreach (var sortExpression in sortExpressions.Where (s => s.IsDefaultSort && s.SortProperty == null))
				sortExpression.SortProperty = first;
			return true;
		}

		static Type ItemType (IEnumerable<TObject> data)
		{
			var item = data == null ? default(TObject) : data.FirstOrDefault (d => d != null);
			return item == null ? typeof(TObject) : item.GetType ();
		}
	}
}
