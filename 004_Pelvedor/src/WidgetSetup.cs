namespace Pelvedor
{
	/// <summary>
	/// How a screen is shown.
	/// </summary>
	internal enum WidgetSetup
	{
		Default,
		/// <summary>
		/// The detail page of a list's row; it follows the scroll of its form.
		/// </summary>
		Detail,
	}
}
