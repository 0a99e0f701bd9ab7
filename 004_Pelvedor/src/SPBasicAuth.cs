using System.Runtime.CompilerServices;
using System.Web.Services.Protocols;
using Pelvedor.DataModel;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Credentails to be used with SharePointOnlineCrediantials class
	/// </summary>
	[Preserve(AllMembers = true)]
	internal struct SPBasicAuth {
		/// <summary>
		/// As a struct field, password starts null, and Preserve(AllMembers) keeps it through iOS
		/// linking.
		/// </summary>
		string password;
		internal string BasicAuth {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}
	}
}
