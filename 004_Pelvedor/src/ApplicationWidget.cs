using System;
using System.Web.Services;

namespace Pelvedor
{
	/// <summary>
	/// Preserve keeps every member through the iOS linker, which would otherwise strip members only
	/// reached by reflection. Each Widget attribute registers this class under one more widget
	/// name.
	/// </summary>
	[Foundation.Preserve (AllMembers = true)]
	[Widget("WP7MarketPlace")]
	[Widget("GooglePlay")]
	[Widget("iOS")]
	[Widget("HtmlPublish")]
	[Widget("WindowsPhoneNew")]
	[Widget("WindowsPhone")]
	[Widget("Amazon")]
	[Widget("AmazonStore")]
	[Widget("Sjabloonkeuze")]
	[Widget("Application")]
	[Widget("Entity")]
	[Widget("MenuStyling")]
	[Widget("Webservice")]
	[Widget("ServiceProvider")]
	[Widget("Custom")]
	[Widget("Excel")]
	[Widget("Web service")]
	[Widget("LikeProvider")]
	[Widget("GoogleSpreadsheet")]
	class ApplicationWidget : ISupportsApplicationItem
	{
        /// <summary>
        /// Property names are matched as strings, so renaming either constant changes which stored
        /// property is read.
        /// </summary>
        internal const string LoginDescriptionProperty = "LoginDescription";

        internal const string EnableGeoPushProperty = "EnableGeoPush";

        ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem { set {
		} }

		/// <summary>
		/// Takes the top screen off the widget stack, then opens the item of the name (none when it
		/// is empty).
		/// </summary>
		internal static void PopFromStackAndLaunch(string name)
		{
			UIManager.Pop(null, true);
			if (!string.IsNullOrEmpty(name))
				UIManager.NavigateTo(name);
		}
	}
}
