using System;

namespace Pelvedor.New
{
	/// <summary>
	/// The navigation of the New widgets, coloured by the theme of the page shown.
	/// </summary>
	static class ThemeColoredNavigationController
	{
		/// <summary>
		/// The type of the page shown; null before one is shown.
		/// </summary>
		internal static Type CurrentPageType
		{
			get { return WidgetBase.CurrentPage == null ? null : WidgetBase.CurrentPage.GetType(); }
		}
	}
}
