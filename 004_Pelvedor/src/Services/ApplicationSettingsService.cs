using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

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
	Lazy<Dictionary<string, AMUserSetting>> userSettings;

	CoffeeEncryption? currentCrypto;
	CoffeeEncryption userRegistrationCrypto = new (
		CoffeeEncryption.Algorithm.None, 
		ContextService.Context.SecurityKey
	);

	ApplicationInfo? currentApplication;

	public ApplicationInfo CurrentApplication => currentApplication ?? ApplicationInfo.Empty;

	public List<DataModel.ApplicationUser> GetUsersForApplication (string[] roles, string environment)
	{
		var user = ContextService.Context.GetCurrentUser ();
		var users = new List<DataModel.ApplicationUser> ();
		if (user != null && Array.IndexOf (roles, user.UserAccountLevel) >= 0)
			users.Add (user);
		return users;
	}

	public void DeleteAppUpdate (Guid userId, Guid contentId, string value, CMSListContent.CMSCampaignType type, string environment)
	{
		var user = ContextService.Context.GetCurrentUser ();
		if (user != null && user.ApplicationUserId == userId)
			user.PendingCampaignUpdates.Remove (type);
	}

	public void InvalidateClientEnvironmentCaches (string environment)
	{
		Reset ();
	}

	/// <summary>
	/// The user's notification setting is kept off.
	/// </summary>
	public void UnregisterNotificationSettings (Guid userId)
	{
		SaveValue ("NotificationsEnabled_" + userId, false);
	}

	/// <summary>
	/// Set only on an application change and cleared by Reset.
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
		this.currentApplication = applicationService.CurrentApplication;
		this.userSettings = new(this.ReadSettings, System.Threading.LazyThreadSafetyMode.None);
		this.applicationService.CurrentApplicationChanged += HandleApplicationChanged;
	}

	/// <summary>
	/// This constructor does not subscribe to application changes, so the settings dictionary is
	/// never replaced.
	/// </summary>
	public ApplicationSettingsService (ApplicationInfo applicationInstance)
	{
		this.currentApplication = applicationInstance;
		this.userSettings = new(this.ReadSettings, System.Threading.LazyThreadSafetyMode.None);
	}

	void HandleApplicationChanged (object sender, ApplicationChangedEventArgs e)
	{
		lock (this.synchronizationToken) {
			this.currentApplication = e.NewApplication;
			// Settings cached for the previous application are dropped, so the new application's
			// settings are read on next use.
			this.userSettings = new(this.ReadSettings, System.Threading.LazyThreadSafetyMode.None);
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
		var user = this.LoadApplicationUser ();
		if (user != null && user.RequiresLogin) {
			user.RequiresLogin = false;
			this.SaveValue (ApplicationUser.StorageKey, user, null);
		}
	}

	/// <summary>
	/// Resets the settings form disk and drops any unsaved settings.
	/// </summary>
	public void Reset ()
	{
		lock (this.synchronizationToken) {
			this.userSettings = new(this.ReadSettings, System.Threading.LazyThreadSafetyMode.None);
			this.didInvalidate = false;
		}
	}

	/// <summary>
	/// Saves the settings for current application.
	/// </summary>
	public void SaveSettingsForCurrentApplication ()
	{
		lock (this.synchronizationToken) {
			this.WriteSettings ();
		}
	}

	/// <summary>
	/// Saves the value to the application settings.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SaveValue (string key, object value)
	{
		this.SaveValue (key, value, null);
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
		var application = applicationItem != null ? applicationItem.ApplicationInfo : this.currentApplication;

		// Throws ArgumentNullException when no encryption is given; the message text is passed as
		// the parameter name.
		if (crypto == null)
			throw new ArgumentNullException ("Crypto object cannot be null");

		var storageKey = AMUserSetting.BuildStorageKey (key, applicationItem);
		var amUserSetting = this.userSettings.Value.ContainsKey (storageKey) ? this.userSettings.Value [storageKey] : null;
		if (amUserSetting == null) {
			amUserSetting = new AMUserSetting (key, application) { StorageKey = storageKey };
			if (!this.userSettings.Value.ContainsKey (storageKey)) {
				this.userSettings.Value.Add (storageKey, amUserSetting);
			}
		}

		amUserSetting.Value = value;
		amUserSetting.EncryptedValue = null;
		amUserSetting.EncryptionProfile = crypto.CurrentAlgorithm;
		amUserSetting.Crypto = crypto;

		// Explicit foreign key (could not be set correctly in the UpdateTableInformation method)
		if (applicationItem != null) {
			amUserSetting.ApplicationItemId = applicationItem.Id;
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
		// The user record is stored whole under its own key, with no encryption, whatever
		// encryption SaveValue used before.
		this.SaveValue (ApplicationUser.StorageKey, instance, null, this.userRegistrationCrypto);
		var amUserSetting = this.userSettings.Value [ApplicationUser.StorageKey];
		amUserSetting.ApplicationUserRowId = instance?.Id;
		amUserSetting.EncryptionProfile = CoffeeEncryption.Algorithm.None;
	}

	/// <summary>
	/// The user stored on this device; null when none is.
	/// </summary>
	public ApplicationUser LoadApplicationUser ()
	{
		return this.LoadValue (ApplicationUser.StorageKey, null, null, this.userRegistrationCrypto) as ApplicationUser;
	}

	/// <summary>
	/// Whether the stored user still has to sign in.
	/// </summary>
	public bool HasPendingAuthentication ()
	{
		var user = this.LoadApplicationUser ();
		return user != null && user.RequiresLogin;
	}

	/// <summary>
	/// Whether a user above the Unauthorized level is stored.
	/// </summary>
	public bool IsUserAuthorized ()
	{
		var user = this.LoadApplicationUser ();
		return user != null && user.Level > Pelvedor.Environment.AuthorizationLevel.Unauthorized;
	}

	public object LoadValue (string key, object defaultValue)
	{
		return this.LoadValue (key, defaultValue, null);
	}

	public object LoadValue (string key, object defaultValue, ApplicationItem? relatedApplicationItem)
	{
		return this.LoadValue (key, defaultValue, relatedApplicationItem, this.currentCrypto ?? this.userRegistrationCrypto);
	}

	/// <summary>
	/// The value saved under the key (for the item, when one is given); defaultValue when none is.
	/// A value read back encrypted is decrypted with the given encryption.
	/// </summary>
	public object LoadValue (string key, object defaultValue, ApplicationItem? relatedApplicationItem, CoffeeEncryption? crypto)
	{
		lock (this.synchronizationToken) {
			AMUserSetting amUserSetting;
			if (!this.userSettings.Value.TryGetValue (AMUserSetting.BuildStorageKey (key, relatedApplicationItem), out amUserSetting))
				return defaultValue;

			if (amUserSetting.Value == null && amUserSetting.EncryptedValue != null) {
				if (crypto == null)
					throw new ArgumentNullException (nameof (crypto));
				amUserSetting.Value = crypto.Decrypt (amUserSetting.EncryptedValue);
				amUserSetting.EncryptedValue = null;
			}

			return amUserSetting.Value ?? defaultValue;
		}
	}

	/// <summary>
	/// The settings of the current application, keyed by storage key.
	/// </summary>
	public Dictionary<string, AMUserSetting> LoadSettingsForCurrentApplication ()
	{
		return this.userSettings.Value;
	}

	/// <summary>
	/// The values saved for the given application item, keyed by their key.
	/// </summary>
	public Dictionary<string, object> GetSettingsForApplicationItem (ApplicationItem applicationItem)
	{
		lock (this.synchronizationToken) {
			return this.userSettings.Value.Values
				.Where (s => applicationItem != null && s.ApplicationItemId == applicationItem.Id)
				.ToDictionary (s => s.Key, s => s.Value);
		}
	}

	#endregion // Service methods

	#region Storage

	/// <summary>
	/// Json.NET reads and writes the fields of [Serializable] types (as the user record), and
	/// names the type of stored objects.
	/// </summary>
	static readonly JsonSerializerSettings storageSettings = new JsonSerializerSettings {
		TypeNameHandling = TypeNameHandling.Auto,
		ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
	};

	class StoredSetting
	{
		public string StorageKey;
		public string Key;
		public Guid? ApplicationItemId;
		public Guid? ApplicationUserRowId;
		public CoffeeEncryption.Algorithm EncryptionProfile;
		public object Value;
		public byte[] EncryptedValue;
	}

	/// <summary>
	/// The file of the current application's settings (else of the installed one in front), in
	/// the personalization folder.
	/// </summary>
	string SettingsFilePath {
		get {
			var application = this.currentApplication ?? ContextService.Context.GetApplicationOrNull ();
			var name = application != null && !string.IsNullOrEmpty (application.DrawingNumber) ? application.DrawingNumber : "Application";
			return ContextService.Context.PersonalizationFolder + name + "_settings.json";
		}
	}

	Dictionary<string, AMUserSetting> ReadSettings ()
	{
		var settings = new Dictionary<string, AMUserSetting> ();
		var path = this.SettingsFilePath;
		if (!File.Exists (path))
			return settings;

		var stored = JsonConvert.DeserializeObject<List<StoredSetting>> (File.ReadAllText (path), storageSettings) ?? new List<StoredSetting> ();
		foreach (var entry in stored) {
			settings [entry.StorageKey] = new AMUserSetting (entry.Key, this.currentApplication) {
				StorageKey = entry.StorageKey,
				ApplicationItemId = entry.ApplicationItemId,
				ApplicationUserRowId = entry.ApplicationUserRowId,
				EncryptionProfile = entry.EncryptionProfile,
				Value = entry.Value,
				EncryptedValue = entry.EncryptedValue
			};
		}
		return settings;
	}

	/// <summary>
	/// Writes all settings of the current application; a value saved with encryption is written
	/// encrypted with the passphrase it was saved with.
	/// </summary>
	void WriteSettings ()
	{
		var stored = this.userSettings.Value.Values.Select (s => new StoredSetting {
			StorageKey = s.StorageKey,
			Key = s.Key,
			ApplicationItemId = s.ApplicationItemId,
			ApplicationUserRowId = s.ApplicationUserRowId,
			EncryptionProfile = s.EncryptionProfile,
			Value = s.EncryptionProfile == CoffeeEncryption.Algorithm.None ? s.Value : null,
			EncryptedValue = s.EncryptionProfile == CoffeeEncryption.Algorithm.None ? null : (s.EncryptedValue ?? s.Crypto?.Encrypt (Convert.ToString (s.Value)))
		}).ToList ();

		var path = this.SettingsFilePath;
		Directory.CreateDirectory (Path.GetDirectoryName (path));
		File.WriteAllText (path, JsonConvert.SerializeObject (stored, storageSettings));

		foreach (var setting in this.userSettings.Value.Values)
			setting.UpdateTable = false;
	}

	#endregion // Storage

}
