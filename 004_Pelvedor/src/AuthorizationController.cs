using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Opens the locks that ask for a user: with the user signed in, or for an item whose access is
	/// restricted without one.
	/// </summary>
	internal class AuthorizationController
	{
		internal static AuthorizationController Current { get; } = new AuthorizationController();

		/// <summary>
		/// The first step: the item's lock is tried without arguments, as an anonymous user; the
		/// unlock screen is left as it is when it stays locked.
		/// </summary>
		internal Task<bool> PerformUnlockAnonymous(ApplicationItem item, bool silent)
		{
			return PerformUnlock(item);
		}

		/// <summary>
		/// Tries the item's lock with the signed-in user; true when it opened.
		/// </summary>
		internal Task<bool> PerformUnlock(ApplicationItem item)
		{
			var contentLock = item != null ? item.ContentLock : null;
			if (contentLock == null)
				return Task.FromResult(true);
			contentLock.Unlock();
			return Task.FromResult(!contentLock.IsLocked);
		}
	}
}
