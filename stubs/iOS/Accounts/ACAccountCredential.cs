// Stand-in of the iOS SDK: the credential of an account: its OAuth token.
using Foundation;

namespace Accounts
{
	public class ACAccountCredential : NSObject
	{
		public ACAccountCredential (string oAuthToken, string tokenSecret)
		{
			OAuthToken = oAuthToken;
		}

		public string OAuthToken { get; private set; }
	}
}
