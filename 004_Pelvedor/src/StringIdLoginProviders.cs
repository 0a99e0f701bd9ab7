namespace Pelvedor
{
	/// <summary>
	/// The string ids of the login providers' names.
	/// </summary>
	internal static class StringIdLoginProviders
	{
		internal const string Email = "Email";
		internal const string Facebook = "Facebook";
		internal const string Twitter = "Twitter";
	}
}
