namespace Pelvedor
{
	/// <summary>
	/// A screen that shows a badge for what is new to the user.
	/// </summary>
	internal interface IViewControllerWithNotification
	{
		/// <summary>
		/// Shows the screen again; with clearBadge its badge is taken away.
		/// </summary>
		void UpdateDisplay(bool clearBadge);
	}
}
