using Pelvedor;

namespace Pelvedor.Services {
	/// <summary>
	/// Ways a message can be shown to the user: as a dropdown, an alert or a message box; Service and
	/// AMUpdate mark the debug output of the application services and of the update process.
	/// </summary>
	internal enum MessageType
	{
		Dropdown,
		Alert,
		Messagebox,
		Service,
		AMUpdate
	}
}
