using System;

namespace Pelvedor
{
	/// <summary>
	/// The modules whose settings the theme keeps (ColorAppearance.GetWidget), by their settings' type.
	/// </summary>
	internal static class ModuleDefinition
	{
		internal static readonly Type TWITTER_PAGE = typeof (TwitterPage.SerializedTwitter);
	}
}
