namespace Pelvedor
{
	/// <summary>
	/// The screen in front, as the Twitter screens ask for it.
	/// </summary>
	internal static class CurrentApplicationView
	{
		/// <summary>
		/// The item of the screen in front.
		/// </summary>
		internal static ApplicationItem CurrentApplicationItem {
			get { return Application.CurrentContainer; }
		}
	}
}
