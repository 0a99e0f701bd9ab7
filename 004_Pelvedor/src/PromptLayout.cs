namespace Pelvedor
{
	/// <summary>
	/// The layout a list's rows are shown with.
	/// </summary>
	class PromptLayout
	{
		internal LayoutTemplate Template { get; set; } = new LayoutTemplate();
	}
}
