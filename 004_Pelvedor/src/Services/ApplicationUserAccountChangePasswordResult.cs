/*
 * Carries the outcome of a password change: a success flag and a failure reason text, both
 * readable and settable within the assembly.
 */
using System.Runtime.CompilerServices;
using Foundation;

namespace Pelvedor.Services
{
	[Preserve(AllMembers = true)]
	struct ApplicationUserAccountChangePasswordResult
	{
		bool success;
		string failureReason;

		internal bool Success { get { return success; } [MethodImpl(MethodImplOptions.NoInlining)] set { success = value; } }
		internal string FailureReason { get { return failureReason; } [MethodImpl(MethodImplOptions.NoInlining)] set { failureReason = value; } }
	}
}
