using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The names and values of the Twitter API's request parameters, as a request's dictionary takes them.
	/// </summary>
	internal static class TwitterClient
	{
		internal const string PARAMETER_ID = "id";
		internal const string PARAMETER_SCREENNAME = "screen_name";
		internal const string PARAMETER_COUNT = "count";
		internal const string PARAMETER_SINCE_ID = "since_id";
		internal const string PARAMETER_TRIM_USER = "trim_user";
		internal const string PARAMETER_INCLUDE_RETWEETS = "include_rts";
		internal const string PARAMETER_INCLUDE_ENTITIES = "include_entities";
		internal const string PARAMETER_INCLUDE_USER_ENTITIES = "include_user_entities";
		internal const string PARAMETER_EXCLUDE_REPLIES = "exclude_replies";
		internal const string PARAMETER_SUPPORT_CONTRIBUTERS_DETAILS = "contributor_details";

		internal static readonly NSString PARAMETER_TRUE = new NSString ("true");
		internal static readonly NSString PARAMETER_FALSE = new NSString ("false");

		/// <summary>
		/// The parameter's name as a key of a request's parameters.
		/// </summary>
		internal static NSString CreateParameter (string name)
		{
			return new NSString (name);
		}
	}
}
