using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The colours of the app's theme that lists and screens take when they follow the theme. One set
	/// is current; a theme that sets its own colours replaces it.
	/// </summary>
	internal class AppColors
	{
		static AppColors current = new AppColors();

		internal static AppColors Current
		{
			get { return current; }
			set { current = value ?? new AppColors(); }
		}

		/// <summary>
		/// White, the window background of iOS, until a theme sets it.
		/// </summary>
		internal DWColor WindowBackgroundColor { get; set; } = UIColor.White.GetDWColor();
	}
}
