// Stand-in of the iOS SDK: the options of an access request (the app id and the permissions).
using Foundation;

namespace Accounts
{
	public class AccountStoreOptions
	{
	}
}
