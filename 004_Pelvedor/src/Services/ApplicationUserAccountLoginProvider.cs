using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Foundation;

namespace Pelvedor.Services
{
	/// <summary>
	/// Serializable so provider lists can be stored or copied with their name, display name and
	/// icon URL.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("Login provider: {Name}")]
	[Preserve(AllMembers = true)]
	class ApplicationUserAccountLoginProvider
	{
		string name;
		string displayName;
		string iconUrl;

		/// <summary>
		/// Name is the key shown in the debugger view; display name and icon URL are for
		/// presentation.
		/// </summary>
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] set { name = value; } }
		public string DisplayName { [MethodImpl(MethodImplOptions.NoInlining)] set { displayName = value; } }
		public string IconUrl { [MethodImpl(MethodImplOptions.NoInlining)] set { iconUrl = value; } }

		public string Id { get; set; }
		public Environment.LoginProvider LoginProvider { get; set; }
		public int Sequence { get; set; }
	
		/// <summary>
		/// Removes the credential the provider keeps on the device, so the next start asks again.
		/// Sign-in here keeps none (nothing stores the user's password or token on the device), so
		/// there is nothing to remove.
		/// </summary>
		internal void RemoveCredentialFromKeychain()
		{
		}
}
}
