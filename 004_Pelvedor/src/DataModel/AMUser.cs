/*
 * Represents an application user: email address, password, user type, live view settings, demo and
 * supporter flags, and a list of applications with an ApplicationsChanged event. The static
 * members Current, HasStoredUser, Save and Remove work at class level rather than on a single
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Pelvedor.DataModel;
using ICSharpCode.SharpZipLib.Zip;
using Pelvedor.ApplicationPackage.Enums;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Serializable lets the fields be written by binary serialization; Preserve keeps every member
	/// through the linker.
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerDisplay ("{EmailAddress}")]
	[Foundation.Preserve(AllMembers = true)]
	internal class AMUser : AMObject
	{
		/// <summary>
		/// A static field, so one value is shared by every AMUser instance and thread in the
		/// process.
		/// </summary>
		private static AMUser current;
		private object syncRoot;
		private List<ApplicationInfo> applications;
		private UserType userType;
		private bool isLiveViewEnabled;
		private bool isLiveViewAutoConnect;
		private string emailAddress;
		private string password;
		private bool isDemoUser;
		private bool isPelvedorUser;
		private bool isPelvedorSupporter;
		private bool isLoadingAppList;

		internal List<ApplicationInfo> Applications
		{
			set {
			}
		}

		internal UserType UserType
		{
			set {
			}
		}

		internal bool LiveViewEnabled
		{
			set {
			}
		}

		internal bool LiveViewAutoConnect
		{
			set {
			}
		}

		internal string EmailAddress
		{
			set {
			}
		}

		internal string Password
		{
			set {
			}
		}

		internal bool IsDemoUser
		{
			set
			{
			}
		}

		internal bool IsReviewUser
		{
			get;
		}

		internal bool IsPelvedorUser
		{
			set {
			}
		}

		internal bool IsPelvedorSupporter
		{
			set {
			}
		}

		internal event EventHandler ApplicationsChanged;

		internal bool IsLoadingAppList
		{
			set {
			}
		}

		public AMUser() {}

		public AMUser(Guid id, string emailAddress, string password)
		{
		}

		internal static AMUser Current
		{
			set
			{
			}
		}

		internal static bool HasStoredUser
		{
			get;
		}
		
		internal static void Save (AMUser user)
		{
		}

		internal static void Remove (AMUser user)
		{
		}
	}
}
