using System;

namespace Pelvedor
{
	/// <summary>
	/// Queues notifications for the user inside the app.
	/// </summary>
	internal interface IInternalNotificationService
	{
		void Queue(Object data);
	}
}
