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

		/// <summary>
		/// True when content may be shared; an item's own "Shared" value overrides it.
		/// </summary>
		internal bool ContentSharingEnabled { get; set; } = true;

		/// <summary>
		/// The text shared with a link; its {Name} parameters are the item's values.
		/// </summary>
		internal string ShareTextTemplate { get; set; } = "{Name}";
	}
}
