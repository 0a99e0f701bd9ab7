namespace Pelvedor
{
	/// <summary>
	/// The layout a list's rows are shown with.
	/// </summary>
	class PromptLayout
	{
		internal LayoutTemplate Template { get; set; } = new LayoutTemplate();

		/// <summary>
		/// Where the layout is shown: a list's row or a detail form.
		/// </summary>
		internal LocationType LocationType { get; set; }
	}
}
