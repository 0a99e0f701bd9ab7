namespace Pelvedor
{
	/// <summary>
	/// Runs the named actions of a screen.
	/// </summary>
	internal class ActionService
	{
		readonly WidgetBase screen;

		internal ActionService(WidgetBase screen)
		{
			this.screen = screen;
		}

		/// <summary>
		/// Runs the action with its argument: "ShowStatus:" shows the app's text of the argument's id
		/// as a message.
		/// </summary>
		internal void Invoke(string action, string argument, object sender)
		{
			if (action == "ShowStatus:")
				screen.InvokeOnMainThread(() => screen.Alert(screen.Context.CreateTextRule(argument)));
		}
	}
}
