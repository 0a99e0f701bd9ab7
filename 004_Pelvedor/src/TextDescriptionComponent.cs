namespace Pelvedor
{
	/// <summary>
	/// The description part of an event's screen.
	/// </summary>
	internal class TextDescriptionComponent : UIComponent
	{
		public void SetText(string text)
		{
			Text = text;
		}
	}
}
