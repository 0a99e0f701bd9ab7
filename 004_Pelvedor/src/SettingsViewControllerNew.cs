/*
 * The "Settings" widget: a grouped table with one section per SettingsRows group. Reload asks
 * SettingsBuilder for the rows that have a value, limited to the group named by the widget's
 * "Target" property when that is a string, and hands them to the table. Before each replacement
 * the previous rows run their clean-up actions. A valid upgrade code raises the stored user level
 * in the background and reloads the "Settings" widget through reflection.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using System.Linq;
using Pelvedor.Controls;
using CoreGraphics;
using System.Threading;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Pelvedor
{
    /// <summary>
    /// Keeps all members through linking, which the reflection lookups of Reload and pendingUpdate
    /// in OnUpgradeCodeEntered rely on.
    /// </summary>
    [Preserve(AllMembers = true)]
    [Widget("Settings")]
    class SettingsViewControllerNew : WidgetBase
    {
		internal bool listLoaded = false;
		/// <summary>
		/// Set to true through reflection after a valid upgrade code.
		/// </summary>
		internal bool pendingUpdate = false;
		/// <summary>
		/// The groups now shown; kept so their clean-up runs before the next reload or when the
		/// widget is cleaned up.
		/// </summary>
		private List<SettingsRows> lastRows;

		public SettingsViewControllerNew()
			:base()
		{
		}


        public override void ViewDidLoad()
        {
			base.ViewDidLoad();

			table.BackgroundColor = UIColor.White;
			

			Reload();
		}

		internal override void CleanUp()
		{
			base.CleanUp();

			if (lastRows != null)
				CleanUpRows();
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			this.View.Superview.AddInteractivePopGesture();
		}

		private void Reload()
		{
			// Rows stay as they are while DisableUI is true.
			if (DisableUI == true)
				return;

			if (lastRows != null)
				CleanUpRows();
			
			var settings = new SettingsBuilder();
			
			// If this is a specific request, filter it by the datasource
			var target = Application.CurrentWidget.GetProperty("Target");

			if(target != null && target is string)
				settings.TargetListName = (string)target;

			// false drops rows without a value.
			var rows = settings.GenerateRows(false, null);

			lastRows = rows;
			CurrentDataSource = new List<object>(rows);
		}

		private void CleanUpRows()
		{
			foreach (var row in lastRows)
			{
				foreach (var item in row)
				{
					item.CleanUp();
				}
			}
		}

		/// <summary>
		/// True while the screen must not rebuild its rows.
		/// </summary>
		internal bool DisableUI { get; set; }

		UITableView settingsTable;

		/// <summary>
		/// The table of the rows, filling the screen; made with the screen's view.
		/// </summary>
		UITableView table
		{
			get
			{
				if (settingsTable == null)
				{
					// Created on first use with the view's bounds and added to the view, so the
					// view must be loaded by then.
					settingsTable = new UITableView(View.Bounds, UITableViewStyle.Grouped) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
					View.AddSubview(settingsTable);
				}
				return settingsTable;
			}
		}

		/// <summary>
		/// The groups of rows (SettingsRows) the table shows, a section each.
		/// </summary>
		List<object> CurrentDataSource
		{
			set
			{
				// Every item must be a SettingsRows, or Cast throws InvalidCastException when
				// ToList enumerates it.
				table.Source = new SettingsTableSource(value.Cast<SettingsRows>().ToList());
				table.ReloadData();
			}
		}

		public void ShowMessage(string title, string message)
		{
			UIAlertView alert = new UIAlertView(title, message, null, "Ok");
			alert.Show();
		}


		protected void UpdateUserLevel(Environment.AuthorizationLevel authorizationLevel)
		{
			var usageService = Application.GetWidgetForWidgetType(PerformUpgradeCheckWidget.MagicWidgetName) as IPelvedorUsageService;

			// Nothing happens without a usage service.
			if (usageService != null)
			{
				var user = new Pelvedor.DataModel.ApplicationUser
				{
					Name = usageService.CurrentEnterprise.Name,
					AuthorizationLevel = (int)authorizationLevel
				};

				// The request and the local save run on a pool thread; only the assignment of the
				// current user returns to the main thread.
				ThreadPool.QueueUserWorkItem((state) =>
				{
					var dsResult = usageService.ExecuteCMSRequestSync(null, new Dictionary<string, string>(), Microsoft.Xrm.Sdk.Query.CMSRequestFetchKind.FetchAttributesOnly, "ApplicationUser", new Microsoft.Xrm.Sdk.Query.PagingInfo(), true);
					if (dsResult != null && dsResult.Tables.Count > 0)
						user.WidgetSettings = new DataColumnPropertyBag(dsResult.Tables[0].Columns);

					user.SaveToLocalStore(usageService.GetCacheConnection());

					InvokeOnMainThread(() =>
					{
						Environment.SharedEnvironment.CurrentUser = user;
					});
				});
			}
		}

		public void Rebuild()
		{
			// CleanUpRows needs lastRows to be set, so Rebuild expects an earlier Reload.
			CleanUpRows();
			Reload();
		}

		public void OnUpgradeCodeEntered(bool isValid)
		{
			if (isValid)
			{
				ShowMessage("Upgrade Code", "Der Upgorade Code wurde erfolgreich eingegeben. Alle Funktionen sind nun freigeschaltet.");

				UpdateUserLevel(Environment.AuthorizationLevel.Upgraded);

				// Perform reload from Widget
				var settingsWidget = Application.GetWidgetByName("Settings");
				// Reload is private, so it is found with non-public instance binding flags and
				// invoked with no arguments on the widget's object.
				var methodInstance = settingsWidget.ObjectInstance.GetType().GetMethod("Reload", BindingFlags.Instance | BindingFlags.NonPublic);
				methodInstance.Invoke(settingsWidget.ObjectInstance, new Object[] { });

				// Reflection sets the non-public instance field pendingUpdate on the widget.
				var invValue = settingsWidget.ObjectInstance.GetType().GetField("pendingUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
				invValue.SetValue(settingsWidget.ObjectInstance, true);
			}
			else
			{
				ShowMessage("Upgrade Code", "Der eingegebene Upgrade Code ist ungültig. Bitte versuchen Sie es erneut.");
			}
		}
	}


}
