using Pelvedor.IO;

namespace Pelvedor.Dataconnectors.Instagram
{
	/// <summary>
	/// The user's access to Instagram: the token kept on the device after sign-in.
	/// </summary>
	internal class InstagramAccess
	{
		/// <summary>
		/// The kept token, or null before sign-in.
		/// </summary>
		public string AccessToken {
			get {
				return PlatformUtilities.GetToken("InstagramAccessToken");
			}
		}
	}
}
