using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	/// <summary>
	/// Registration of the device with the push server. This runtime has no push server: a
	/// registration is kept on the device and reported as not made, and no publisher data comes back.
	/// </summary>
	internal class PushNotificationService
	{
		static readonly object sync = new object();
		static InitialData registration;
		static UserInfo assignedUser;

		/// <summary>
		/// The device registration last handed in; null before one was.
		/// </summary>
		internal static InitialData Registration
		{
			get { lock (sync) return registration; }
		}

		/// <summary>
		/// The user the device was last assigned to; null before that.
		/// </summary>
		internal static UserInfo AssignedUser
		{
			get { lock (sync) return assignedUser; }
		}

		/// <summary>
		/// Keeps the registration; false, since no server took it.
		/// </summary>
		internal bool AssignDevice(InitialData init)
		{
			lock (sync)
				registration = init;
			return false;
		}

		/// <summary>
		/// Keeps the user; false, since no server took it.
		/// </summary>
		internal bool AssignDeviceToUser(UserInfo user)
		{
			lock (sync)
				assignedUser = user;
			return false;
		}

		/// <summary>
		/// The publisher data of the named app; null, as without a server there is none.
		/// </summary>
		internal PublisherData GetInitialData(string applicationName)
		{
			return null;
		}
	}
}
