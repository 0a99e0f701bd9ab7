namespace Pelvedor
{
	/// <summary>
	/// The texts a locked page shows when its lock asks for a user.
	/// </summary>
	class SecuritySettings
	{
		internal string LockMessage { get; set; } = "This content is for signed-in users with the right access. Sign in to unlock it.";

		internal string GroupedLockMessage { get; set; } = "This content is for members of a user group only.";
	}
}
