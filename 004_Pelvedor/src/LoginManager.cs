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
			var data = Client.DesignerInfo;
			if (data == null)
				return;
			DesignerManager.LoadDesignerInfo(data);
			// The designer's values of the items: a changed value goes into the item and its open screens show it.
			var app = ContextService.Context.GetApplicationOrNull();
			var values = data.Tables["ItemProperties"];
			if (app == null || values == null)
				return;
			var changed = new List<ApplicationItem>();
			foreach (DataRow row in values.Rows)
			{
				var name = row["Item"] as string;
				var property = row["Property"] as string;
				var value = row["Value"] as string;
				var item = app.Items.Find(i => i.Name == name);
				if (item == null || string.IsNullOrEmpty(property))
					continue;
				if (property == "Caption")
				{
					if (item.Caption == value)
						continue;
					item.Caption = value;
				}
				else
				{
					if (item[property] == value)
						continue;
					item[property] = value;
				}
				if (!changed.Contains(item))
					changed.Add(item);
			}
			foreach (var item in changed)
				UIManager.Refresh(item);
		}

		internal void UpdateDesignerInfo()
		{
			Client.DesignerInfoReceived -= HandleDesignerInfoReceived;
			Client.DesignerInfoReceived += HandleDesignerInfoReceived;
			Client.Start(LaunchHelper.MobileServiceUrl);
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

        void HandleDesignerInfoReceived(object sender, EventArgs e)
        {
            UtilityMethods.RunOnMainThread(ReadDesignerInfo);
        }

        /// <summary>
        /// The catalogue of widgets the designer info holds.
        /// </summary>
        internal DesignerManager DesignerManager { get; } = new DesignerManager();
    }
}
