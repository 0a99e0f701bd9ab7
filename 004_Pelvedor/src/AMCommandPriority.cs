namespace Pelvedor
{
	/// <summary>
	/// The order in which AMaster handles posted commands.
	/// </summary>
	enum AMCommandPriority
	{
		Normal
	}
}
