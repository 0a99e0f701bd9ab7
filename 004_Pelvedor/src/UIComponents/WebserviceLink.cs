using System;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// A link an answer gives (e.g. to its next page).
	/// </summary>
	internal class WebserviceLink
	{
		internal WebserviceLink(string url)
		{
			Url = url;
		}

		internal string Url { get; private set; }

		internal bool IsUrl
		{
			get { return Uri.IsWellFormedUriString(Url, UriKind.RelativeOrAbsolute) && !string.IsNullOrEmpty(Url); }
		}
	}
}
