namespace Pelvedor.Widgets.Form
{
	/// <summary>
	/// The kind of input a form field takes; the Ext kinds are those of an extended field.
	/// </summary>
	internal enum DataType
	{
		String,
		ExtString,
		Hidden,
		ExtHidden,
		Date,
		Bool,
		ExtBool
	}
}
