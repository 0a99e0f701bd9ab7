using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The add-to-calendar button of an event's screen; it keeps the values of the event it adds.
	/// </summary>
	internal class AddToCalenderComponent : UIComponent
	{
		public Dictionary<string, string> Event { get; set; }
	}
}
