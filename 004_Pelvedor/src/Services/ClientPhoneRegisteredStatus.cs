using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// How far this device is registered with the CMS.
	/// </summary>
	[Flags]
	internal enum ClientPhoneRegisteredStatus
	{
		NONE = 0,
		REGISTERED = 1
	}
}
