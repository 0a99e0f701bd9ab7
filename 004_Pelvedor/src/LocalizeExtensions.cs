using Pelvedor.Services.IOS;

namespace Pelvedor
{
	internal static class LocalizeExtensions
	{
		/// <summary>
		/// The text of the string id in the user's language (see LocalizedStrings).
		/// </summary>
		internal static string Localize(this string id)
		{
			return LocalizedStrings.Instance.GetString(id);
		}
	}
}
