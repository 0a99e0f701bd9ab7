namespace Pelvedor
{
	/// <summary>
	/// A text part of an item's screen showing one value of its row (the field of its name).
	/// </summary>
	internal class TextComponent : UIComponent
	{
		public CMSListContent Data { get; set; }

		/// <summary>
		/// Shows the row's value again.
		/// </summary>
		public void SetText()
		{
			Text = Data != null ? Data[AccessibilityIdentifier] as string : null;
		}
	}
}
