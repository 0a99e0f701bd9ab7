using System;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	/// <summary>
	/// Registration of the device with the push server, the portal's AssignDevice call (its address
	/// the setting PELVEDOR_PORTAL_URL); the last registration is also kept on the device. No
	/// publisher data comes back.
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
		/// Keeps the registration and posts it to the portal; true when the portal took it.
		/// </summary>
		internal bool AssignDevice(InitialData init)
		{
			lock (sync)
				registration = init;
			var body = "version=" + Uri.EscapeDataString(init.Version ?? "") + "&deviceToken=" + Uri.EscapeDataString(init.DeviceToken ?? "")
				+ "&deviceId=" + Uri.EscapeDataString(init.AMDeviceId ?? "") + "&identifier=" + Uri.EscapeDataString(init.Identifier ?? "")
				+ "&application=" + Uri.EscapeDataString(LaunchHelper.AppInternalId ?? "");
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + "AssignDevice", Environment.DataProviderMethod.POST) { Body = body };
			var result = IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
			if (result.Error != null || result.StatusCode != 200)
			{
				Log.Warning("The device was not registered for push messages: {0}", result.Error != null ? result.Error.Message : result.Result);
				return false;
			}
			return true;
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
