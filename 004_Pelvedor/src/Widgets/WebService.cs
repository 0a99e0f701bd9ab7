using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A web service a widget defines for the application it belongs to: a name and the endpoint
	/// the calls go to, whose @-placeholders are filled from the item's values.
	/// </summary>
	internal class WebService
	{
		internal WebService(string applicationId, string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));
			ApplicationId = applicationId;
			Name = name;
		}

		/// <summary>
		/// The application the service belongs to.
		/// </summary>
		internal string ApplicationId { get; private set; }

		internal string Name { get; private set; }

		/// <summary>
		/// The address of the call; "@Name" marks a placeholder for the value of that name.
		/// </summary>
		internal string WebEndpoint { get; set; }

		/// <summary>
		/// The key under which a password typed but not yet sent is kept.
		/// </summary>
		internal const string TemporaryPasswordPropertyKey = "__TemporaryPassword";

		System.Collections.Generic.Dictionary<string, string> internalPropertyBag = new System.Collections.Generic.Dictionary<string, string>();

		internal System.Collections.Generic.Dictionary<string, string> GetInternalPropertyBag()
		{
			return new System.Collections.Generic.Dictionary<string, string>(internalPropertyBag);
		}

		internal void SetInternalPropertyBag(System.Collections.Generic.Dictionary<string, string> bag)
		{
			internalPropertyBag = bag;
		}

		/// <summary>
		/// The lock the service opens, for a locked item's service.
		/// </summary>
		internal DataModel.ContentLock ContentLock { get; set; }

		/// <summary>
		/// Tries the lock with the password; true when it opened.
		/// </summary>
		internal bool Unlock(string password)
		{
			var arguments = new ArgumentStore();
			arguments["Password"] = password;
			ContentLock.Unlock(arguments);
			return !ContentLock.IsLocked;
		}

		/// <summary>
		/// Opens the lock with the arguments it holds (the place for a location lock).
		/// </summary>
		internal void UnlockContent()
		{
			var coordinate = IoC.ServiceLocator.Get<Services.IUserLocationService>()?.GetCoordinate();
			if (coordinate != null)
			{
				Settings.Arguments["Latitude"] = coordinate.Value.Latitude;
				Settings.Arguments["Longitude"] = coordinate.Value.Longitude;
			}
			ContentLock.Unlock(Settings.Arguments);
		}

		/// <summary>
		/// Whether the lock can be tried with the arguments: it is still locked.
		/// </summary>
		internal bool IsLocked(ArgumentStore arguments, Services.IApplicationService applicationService)
		{
			return ContentLock != null && ContentLock.IsLocked;
		}

		/// <summary>
		/// Whether entering the lock's place opens it at once (setting "UnlocksOnGeoFence").
		/// </summary>
		internal bool UnlocksOnGeoFence { get; set; } = true;
	}
}
