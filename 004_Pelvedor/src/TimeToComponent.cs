namespace Pelvedor
{
	/// <summary>
	/// The date part of an event's screen: the event's "date" value.
	/// </summary>
	internal class TimeToComponent : UIComponent
	{
		public CMSListContent Data { get; set; }

		public void UpdateTime()
		{
			Text = Data != null ? Data["date"] as string : null;
		}
	}
}
