using System.Runtime.CompilerServices;
using Foundation;

namespace Pelvedor.Services
{
	/// <summary>
	/// Value type, so each copy carries its own success flag and failure reason.
	/// </summary>
	[Preserve(AllMembers = true)]
	struct ApplicationUserAccountChangePasswordResult
	{
		bool success;
		string failureReason;

		internal bool Success { [MethodImpl(MethodImplOptions.NoInlining)] set { success = value; } }
		internal string FailureReason { [MethodImpl(MethodImplOptions.NoInlining)] set { failureReason = value; } }
	}
}
