using Pelvedor;

namespace Pelvedor.Services {
	/// <summary>
	/// Ways a message can be shown to the user: as a dropdown, an alert or a message box.
	/// </summary>
	internal enum MessageType
	{
		Dropdown,
		Alert,
		Messagebox
	}
}
