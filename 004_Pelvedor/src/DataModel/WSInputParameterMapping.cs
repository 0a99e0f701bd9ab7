namespace Pelvedor.DataModel
{
	/// <summary>
	/// How a form control maps onto an input parameter: the largest image it keeps, whether a value
	/// is required, and the value it holds.
	/// </summary>
	internal class WSInputParameterMapping
	{
		internal int MaxWidth { get; set; }
		internal int MaxHeight { get; set; }
		internal bool Required { get; set; }
		internal object Value { get; set; }
	}
}
