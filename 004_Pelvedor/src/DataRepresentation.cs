using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The values of a content item by data field: the value of the column of the field's name.
	/// </summary>
	internal class DataRepresentation
	{
		readonly CMSListContent content;

		internal DataRepresentation(CMSListContent content)
		{
			this.content = content;
		}

		/// <summary>
		/// The value of the field; null for no field or no value.
		/// </summary>
		internal object this[AMDataField field]
		{
			get { return field == null || string.IsNullOrEmpty(field.Name) ? null : content[field.Name]; }
		}
	}
}
