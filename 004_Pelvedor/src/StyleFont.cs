using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A font of a style by name and size; no name is the system font.
	/// </summary>
	internal class StyleFont
	{
		public StyleFont(string name, nfloat size)
		{
			Name = name;
			Size = size;
		}

		public string Name { get; }
		public nfloat Size { get; }

		public UIFont ToFont()
		{
			var font = string.IsNullOrEmpty(Name) ? null : UIFont.FromName(Name, Size);
			return font ?? UIFont.SystemFontOfSize(Size);
		}

		public UIFont Font
		{
			get { return ToFont(); }
		}
	}
}
