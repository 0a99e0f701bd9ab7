using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A named colour of the theme; black when the theme has no colour of the name.
	/// </summary>
	internal class ColorScheme
	{
		readonly string name;

		public ColorScheme(string name)
		{
			this.name = name;
		}

		internal UIColor PrimaryColor
		{
			get { return (Theme.IsLoaded ? Theme.Colors[name] : null) ?? UIColor.Black; }
		}

		/// <summary>
		/// The theme's second colour of the name (the name with "Secondary"); dark grey when the
		/// theme has none.
		/// </summary>
		internal UIColor SecondaryColor
		{
			get { return (Theme.IsLoaded ? Theme.Colors[name + "Secondary"] : null) ?? UIColor.DarkGray; }
		}
	}
}
