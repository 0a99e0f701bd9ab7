using System;
using System.Collections.Generic;
using System.Data;

using Pelvedor.Environment;
using Pelvedor.DataModel;

using Foundation;

namespace Pelvedor.Services;

[Preserve (AllMembers = true)]
class ApplicationSettingsService: IApplicationSettingsService
{
	#region Constructors and Destructors

	readonly IApplicationService applicationService;

	/// <summary>
	/// LazyThreadSafetyMode.None means the dictionary is not guarded by the lazy, so access from
	/// more than one thread needs outside locking.
	/// </summary>
	Lazy<Dictionary<string, AMUserSetting>> userSettings = new(System.Threading.LazyThreadSafetyMode.None);

	CoffeeEncryption? currentCrypto;
	CoffeeEncryption userRegistrationCrypto = new (
		CoffeeEncryption.Algorithm.None, 
		Pelvedor.Environment.Environment.PelvedorSecurityKey
	);

	ApplicationInfo? currentApplication;

	/// <summary>
	/// Set only on an application change and cleared by Reset; SaveApplicationUser copies user
	/// columns into settings only while it is true.
	/// </summary>
	bool didInvalidate = false;
	object synchronizationToken = new ();

	/// <summary>
	/// Initializes a new instance of the <see cref="Pelvedor.Services.ApplicationSettingsService"/> class.
	/// </summary>
	/// <param name="applicationService">Application service.</param>
	public ApplicationSettingsService (IApplicationService applicationService) 
	{
		this.applicationService = applicationService;
		this.applicationService.ApplicationChanged += HandleApplicationChanged;
	}

	/// <summary>
	/// This constructor does not subscribe to application changes, so the settings dictionary is
	/// never replaced.
	/// </summary>
	public ApplicationSettingsService (ApplicationInfo applicationInstance)
	{
		this.currentApplication = applicationInstance;
	}

	void HandleApplicationChanged (object sender, ApplicationChangedEventArgs e)
	{
		lock (this.synchronizationToken) {
			this.currentApplication = e.NewApplicationInfo;
			// Settings cached for the previous application are dropped, so a new empty dictionary
			// is built on next use.
			this.userSettings = new(System.Threading.LazyThreadSafetyMode.None);
			this.didInvalidate = true;
		}
	}

	#endregion // Constructors and Destructors

	#region Instance methods

	/// <summary>
	/// Resets the pending authentication data, if any.
	/// </summary>
	public void ResetPendingAuthentication ()
	{
		(ApplicationContext.Current as MobileApplication)?.EndAuthentication ();
	}

	/// <summary>
	/// Resets the settings form disk and drops any unsaved settings.
	/// </summary>
	public void Reset ()
	{
		lock (this.synchronizationToken) {
			ApplicationContext.Current.CurrentEnvironment.LoadSettingsFromApplication ();
			this.didInvalidate = false;
		}
	}

	/// <summary>
	/// Saves the settings for current application.
	/// </summary>
	public void SaveSettingsForCurrentApplication ()
	{
		ApplicationContext.Current.CurrentEnvironment.SaveAllValuesToEnvironmentSettings ();
		ApplicationContext.Current.CurrentEnvironment.SaveAllValuesToSettings<ApplicationUser> ();
	}

	/// <summary>
	/// Saves the value to the application settings.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SaveValue (string key, object value)
	{
		this.SaveValue (key, value, ApplicationContext.Current.CurrentEnvironment.CurrentUser);
	}

	/// <summary>
	/// Saves the value to the application settings.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <param name="relatedApplicationItem">Related application item.</param>
	public void SaveValue (string key, object value, ApplicationItem? relatedApplicationItem)
	{
		// Uses the user registration encryption when no current encryption has been set.
		this.SaveValue (key, value, relatedApplicationItem, this.currentCrypto ?? this.userRegistrationCrypto);
	}

	/// <summary>
	/// Saves the value to the application settings.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <param name="relatedApplicationItem">Related application item.</param>
	/// <param name="crypto">Encryption used for the value.</param>
	public void SaveValue (string key, object value, ApplicationItem? relatedApplicationItem, CoffeeEncryption? crypto)
	{
		var applicationItem = relatedApplicationItem;
		// The application comes from the related item when there is one, and from the current
		// context otherwise.
		var application = applicationItem != null ? applicationItem.ApplicationInfo : ApplicationContext.Current.CurrentApplication;

		applicationItem ??= ApplicationContext.Current.CurrentEnvironment.CurrentUser;

		// Throws ArgumentNullException when no encryption is given; the message text is passed as
		// the parameter name.
		if (crypto == null)
			throw new ArgumentNullException ("Crypto object cannot be null");

		var amUserSetting = this.userSettings.Value.ContainsKey (key) ? this.userSettings.Value [key] : null;
		if (amUserSetting == null) {
			amUserSetting = new AMUserSetting (key, application);
			if (!this.userSettings.Value.ContainsKey (key)) {
				this.userSettings.Value.Add (key, amUserSetting);
			}
		}

		amUserSetting.Value = value;
		amUserSetting.EncryptionProfile = crypto.CurrentAlgorithm;

		// Explicit foreign key (could not be set correctly in the UpdateTableInformation method)
		if (applicationItem != null) {
			// Needs the item to have an ApplicationUser id column; its value is cast to a nullable
			// Guid.
			amUserSetting.ApplicationUserRowId = (Guid?)applicationItem[ApplicationUser.IdColumn];
		}

		amUserSetting.UpdateTable = true;
	}

	#endregion // Instance methods

	#region Service methods

	/// <summary>
	/// Saves the users application settings.
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void SaveApplicationUser (ApplicationUser instance)
	{
		// With no application change since the last reset, the changes are only marked clean and
		// not copied into settings.
		if (!didInvalidate) {
			if (instance.IsDirty) {
				foreach (var key in instance.DirtyColumns) {
					instance.TrySetAttributeValue (AMAttributes.IsDirty, key, false);
				}
			}

			return;
		}
		// Throws when there is no current application or the user setting table is missing; null
		// column values are skipped.
		foreach (DataColumn field in this.currentApplication!.Schema.FindTableByTableName (ApplicationUserSetting.TableName)!.Table.Columns) {
			var value = instance.GetAttributeValue (ApplicationUser.ClearTextAttribute, field.ColumnName);
			if (value == null) {
				continue;
			}

			var amUserSetting = this.userSettings.Value.ContainsKey (field.ColumnName) ? this.userSettings.Value[ field.ColumnName ] : null;
			if (amUserSetting == null) {
				amUserSetting = new AMUserSetting (field.ColumnName, this.currentApplication);
				if (!this.userSettings.Value.ContainsKey (field.ColumnName)) {
					this.userSettings.Value.Add (field.ColumnName, amUserSetting);
				}
			}

			amUserSetting.Value = value;
			amUserSetting.ApplicationUserRowId = instance.RowId;
			// Values taken from the clear-text attribute are stored with no encryption, whatever
			// encryption SaveValue used before.
			amUserSetting.EncryptionProfile = CoffeeEncryption.Algorithm.None;
		}
	}
	#endregion // Service methods
}
