namespace Pelvedor
{
	/// <summary>
	/// How an item is opened: its action's name (e.g. "Modal", "PushModal").
	/// </summary>
	internal class AMActionInflatorArgs
	{
		internal string ActionName { get; set; }
	}
}
