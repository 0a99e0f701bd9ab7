namespace Pelvedor.DataModel
{
	/// <summary>
	/// The signed-in user a device is assigned to for push messages.
	/// </summary>
	internal class UserInfo
	{
	}
}
