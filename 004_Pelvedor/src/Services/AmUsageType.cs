namespace Pelvedor.Services
{
	/// <summary>
	/// Kinds of usage the application service records: an access to an application, and the
	/// initial video of an item played to the user.
	/// </summary>
	internal enum AmUsageType
	{
		USUARIO_ACCESO,
		USUARIO_VIDEO_INICIAL
	}
}
