namespace Pelvedor.UIComponents
{
	/// <summary>
	/// An entry of a data object's element: its value (a row is a DataObject of its fields).
	/// </summary>
	internal class DataObjectItem
	{
		internal DataObjectItem(object itemValue)
		{
			ItemValue = itemValue;
		}

		internal object ItemValue { get; private set; }
	}
}
