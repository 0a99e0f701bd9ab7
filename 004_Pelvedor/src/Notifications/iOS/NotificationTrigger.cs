namespace Pelvedor.Notifications.iOS
{
	/// <summary>
	/// The answers a screen reports to the app's notifications (as a number, PostNotificationTrigger).
	/// </summary>
	internal enum NotificationTrigger : ulong
	{
		NoThanks = 0x01,
		MaybeJaYes = 0x02
	}
}
