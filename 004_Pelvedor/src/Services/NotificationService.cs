using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using Foundation;

using Pelvedor.DataModel;
using Pelvedor.StaticResources;

namespace Pelvedor.Services
{
	/// <summary>
	/// Shared notification logic; platform calls go through a lazily created iOS service.
	/// </summary>
	[Preserve(AllMembers = true)]
	class NotificationService : INotificationService
	{
		/// <summary>
		/// Lazy so the platform service is only built on first use, not at startup.
		/// </summary>
		private readonly Lazy<INotificationServiceIOS> platformNotificationService;

		#region INotificationService implementation

		public virtual bool NotificationsEnabled { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public virtual string NotificationToken { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NotificationService()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelLocalNotification(Guid notificationId)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleNotificationAction(string action)
		{
		}

		/// <summary>
		/// Routes notification actions to methods of registered command libraries.
		/// </summary>
		private CommandHandler commandHandler;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterCommandLibrary(Type commandLibraryType)
		{
		}

		/// <summary>
		/// Generic form of the overload that takes a library type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterCommandLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary
		{
		}

		#endregion

		/// <summary>
		/// Exposes commands that notifications can trigger by name.
		/// </summary>
		[Preserve(AllMembers = true)]
		internal class NotificationCommandMethodLibrary : ICommandMethodLibrary
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public NotificationCommandMethodLibrary()
			{
			}

			public ExposureLevel LevelOfExposure { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Initialize()
			{
			}

			/// <summary>
			/// Called by name from notification commands; the marker attributes keep its name
			/// intact so that lookup still finds it.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[PelvedorMethod]
			[Obfuscation(Exclude = true)]
			private void UpdateAppUser()
			{
			}

			/// <summary>
			/// Parameter names and order are part of the command contract, so renaming them breaks
			/// existing notification payloads.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Obfuscation(Exclude = true)]
			[PelvedorMethod]
			private void ShowLIC(Guid attendeesApplicationItemId, string targetLinkedInUserId, bool fromFinishedLaunching, string message)
			{
			}
		}
	}
}
