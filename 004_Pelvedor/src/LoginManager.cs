using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Pelvedor.DataModel;
using System.Runtime.CompilerServices;
using Pelvedor.Services;

#if ANDROID
using Android.Content;
using Android.Content.PM;
using Android.Widget;

#pragma warning disable 0618
#endif

#if IOS
using Foundation;
using UIKit;
#endif

namespace Pelvedor
{
	/// <summary>
	/// Handles communication with the server on login.
	/// </summary>
	internal class LoginManager
	{
		readonly IApplicationUpdateService updateService;

		/// <summary>
		/// The Service Stack json client. Used by tutorial manager, too.
		/// </summary>
		internal virtual IPelvedorService Client { private set; get; }
		IPelvedorService _Client;
		


		/// <summary>
		/// Occurs when the login failed for some reason.
		/// </summary>
		internal event EventHandler LoginFailed;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.LoginManager"/> class.
		/// </summary>
		/// <param name="client">The service stack client.</param>
		public LoginManager(IPelvedorService client)
		{
			this.Client = client;
		}

		#region Designer Info

		void ReadDesignerInfo()
		{
		}

		internal void UpdateDesignerInfo()
		{
		}

		void MergeTranslations(DataTable translations)
		{
		}

		#endregion

        void HandleLoginFailed(Exception ex = null)
        {
        }
			

#region synchronous login
		public Environment.LoginResult Login(ProgressCallback prgs, object state, DataSourceSettings settings, string loginIdentity, string loginToken, bool isreset)
		{
            IsLoggedIn = true;
            return Environment.LoginResult.Success;
		}

		/// <summary>
		/// Whether a login through this manager succeeded.
		/// </summary>
		internal bool IsLoggedIn { get; private set; }
#endregion

#region updates from server

		/// <summary>
		/// This updates the applicationinfo on the server. It is called once per appstart in LoginPage.
		/// </summary>
		public void UpdateApps(ProgressCallback prg = null, object state = null)
		{
        }
        	
#endregion

        void CheckApplications(ProgressCallback prgs, object state)
        {
        }



        public void ResetHost(string host)
        {
        }
    }
}
