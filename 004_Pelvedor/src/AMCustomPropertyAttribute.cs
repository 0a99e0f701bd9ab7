using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks a property of ApplicationInfo that is set from the custom property of the application
	/// whose key is ColumnName.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal class AMCustomPropertyAttribute : Attribute
	{
		public AMCustomPropertyAttribute(string columnName)
		{
			ColumnName = columnName;
		}

		public string ColumnName { get; private set; }
	}
}
