using System;

namespace Pelvedor
{
	/// <summary>
	/// A filter of a field on a value ("Field=value"), or on a property's value still to be found
	/// ("Field=@Property").
	/// </summary>
	internal class AMPropertyFilter : IAMFilterWithoutValue
	{
		internal AMPropertyFilter(string field, string value, string propertyName)
		{
			FilterOn = field;
			FilterValue = value;
			PropertyName = propertyName;
		}

		public Func<CMSListContent, bool> Function
		{
			get { return item => FilterValue == null || string.Equals(Convert.ToString(item[FilterOn]), FilterValue, StringComparison.OrdinalIgnoreCase); }
		}

		public CMSList ListDefinition { get { return null; } }

		public bool IsEmpty { get { return FilterValue == null; } }

		public string FilterOn { get; private set; }

		public string FilterValue { get; private set; }

		public object Item { get { return null; } }

		public ApplicationItem Appitem { get { return null; } }

		public string ClaimType { get { return null; } }

		public string PropertyName { get; private set; }

		public IAMFilter RebaseToPropertyValue(string propertyName, string value)
		{
			return value == null ? null : new AMPropertyFilter(FilterOn, value, null);
		}

		/// <summary>
		/// The filter as the CMS keeps it: "Field=value" (or "Field=@Property").
		/// </summary>
		internal string SerializeToCMS()
		{
			return FilterOn + "=" + (PropertyName != null ? "@" + PropertyName : FilterValue);
		}
	}
}
