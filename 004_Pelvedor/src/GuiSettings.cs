namespace Pelvedor
{
	/// <summary>
	/// Settings of how the app's screens are laid out.
	/// </summary>
	class GuiSettings
	{
		/// <summary>
		/// True when the content reaches under the status bar; screens then shift their content
		/// down and suppress the global header.
		/// </summary>
		internal bool StretchedContentEnabled { get; set; }
	}
}
