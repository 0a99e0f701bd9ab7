/*
 * Holds only a private static ApiVersion string and an empty static constructor.
 */
using Foundation;
using UIKit;

namespace Pelvedor
{
	public static class FacebookHelper {
		static string ApiVersion;
		
		static FacebookHelper() {
			
		}
	}
}
