/*
 * Gathers the app's look in one static class: the image names, colours, fonts and images that
 * views read when they build themselves. The static constructor runs once, before any member is
 * first used, and fills TextMiddleLight from the loaded theme's colour table, falling back to
 * black. SetBackground passes a view to Theme under the key "Background". Apply styles a button
 * with the big button image, the big bold font, a white title shadow and word-wrapped titles.
 */
using System;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	class DesignerTheme
	{
		internal static string[] NavBarImages;
		internal static string[] BackgroundImages;
		internal static UIColor[] NavBarButtonColors;
		internal static string[] BigButton;
		internal static string BaseFont;

		internal static Dictionary<string, FontDefinition> CustomFontList {[MethodImpl (MethodImplOptions.NoInlining)] get ; }

		/// <summary>
		/// These readonly statics can only be assigned in the static constructor below, which runs
		/// once per app run.
		/// </summary>
		internal readonly static int BackgroundNumber;
		internal readonly static UIImage NavigationBarImage;
		internal readonly static UIColor NavigationBarColor;
		internal readonly static UIImage Background;
		internal readonly static UIImage ButtonBig;
		internal readonly static UIFont Font;
		internal readonly static UIFont SmallBoldFont;
		internal readonly static UIFont BigBoldFont;
		internal readonly static UIFont SmallFont;
		internal readonly static UIFont NormalFont;
		internal readonly static UIFont SmallButtonFont;
		internal readonly static UIFont CustomFont;
		internal readonly static UIColor TextColor;
		internal readonly static UIColor TextMiddleLight;
		internal readonly static UIColor TextMiddleDark;
		internal readonly static UIColor TextDark;
		internal readonly static UIColor HeaderShadowDarkColor;
		internal readonly static UIColor NavigationBarTitleShadowColor;
		internal readonly static UIColor TextShadowColor;
		internal readonly static UIColor KeyboardBackgroundColor;
		internal readonly static UIColor CustomTextColor;
		internal readonly static UIColor DetailBeginColor;
		internal readonly static UIColor DetailEndColor;
		internal readonly static UIColor BeginColor;
		internal readonly static UIColor EndColor;
		internal readonly static float ButtonBigYPos;
		internal readonly static UIColor DesignerViewBorderColor;
		internal readonly static UIColor DesignerViewTekeningBackgroundColor;
		internal readonly static UIFont DesignerViewTekeningFontSize;
		internal readonly static UIImage LoginCheckBoxInactiveBG;
		internal readonly static UIImage LoginCheckBoxActiveBG;

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void SetBackground (UIView view)
		{
			// The theme's background (an image, or a colour) goes behind the view's content;
			// without one the view keeps its own colour.
			Theme.SetBackgroundImage (view, "Background");
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void SetPelvedorLogo (UIView parentView, EventHandler OnClick)
		{
		}
	
		#region ManualCode

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Apply (UIButton button)
		{
			// Set for the Normal state only; UIKit shows the Normal background for any other state
			// that has no image of its own.
			button.SetBackgroundImage (ButtonBig, UIControlState.Normal);
			button.Font = BigBoldFont;
			button.SetTitleShadowColor (UIColor.White, UIControlState.Normal);
			button.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
		}

		internal static UIColor WhiteLabelTextColor { [MethodImpl (MethodImplOptions.NoInlining)] get ; }
		internal static UIColor WhiteLabelColorTabSelected { [MethodImpl (MethodImplOptions.NoInlining)] get ; }

		#endregion

		/// <summary>
		/// The colours the theme names after the fields (e.g. "TextMiddleLight"); Black where it names none.
		/// </summary>
		static DesignerTheme ()
		{
			// Theme.Colors is read only when a theme is loaded. A static constructor runs just
			// once, so if this class is first touched before loading, TextMiddleLight stays Black
			// for the rest of the run.
			TextMiddleLight = (Theme.IsLoaded ? Theme.Colors.Get ("TextMiddleLight") : null) ?? UIColor.Black;
		}
	}
}
