using System;

namespace Pelvedor
{
	/// <summary>
	/// The app's messages about the menu: the caption read out for accessibility and the row
	/// clicked.
	/// </summary>
	internal class Messages : BaseMessage
	{
		internal readonly MessageChannel<string> dwAccessibilityCaptionText = new MessageChannel<string>();

		internal readonly MessageChannel<nint> ClickState = new MessageChannel<nint>();
	}
}
