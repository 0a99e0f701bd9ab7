using Pelvedor.DataModel;
using ICSharpCode.SharpZipLib.Zip;
using System;
using Pelvedor.ApplicationPackage.Enums;

namespace Pelvedor.DataModel
{
	internal class AMUserSetting
	{
		private string key;
		private string storageKey;
		private object value;

		/// <summary>
		/// A setting of the given application under the given key.
		/// </summary>
		internal AMUserSetting(string key, ApplicationInfo application)
		{
			this.key = key;
			this.storageKey = key;
			this.Application = application;
		}

		internal string Key
		{
			get { return key; }
			set
			{
				key = value;
			}
		}

		/// <summary>
		/// The key the setting is stored under: the key, preceded by the id of the application
		/// item it belongs to.
		/// </summary>
		internal string StorageKey
		{
			get { return storageKey; }
			set
			{
				storageKey = value;
			}
		}

		/// <summary>
		/// The value as it was saved; null when the setting was read back encrypted and not yet
		/// decrypted (see EncryptedValue).
		/// </summary>
		internal object Value
		{
			get { return value; }
			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// The stored form of an encrypted value, read back from disk.
		/// </summary>
		internal byte[] EncryptedValue { get; set; }

		internal Guid? ApplicationItemId
		{
			get; set;
		}

		internal ApplicationInfo Application { get; private set; }

		internal Guid? ApplicationUserRowId { get; set; }

		internal CoffeeEncryption.Algorithm EncryptionProfile { get; set; }

		/// <summary>
		/// The encryption the value was saved with; it encrypts the value when it is written.
		/// </summary>
		internal CoffeeEncryption Crypto { get; set; }

		/// <summary>
		/// Set when the value changed since it was last written to disk.
		/// </summary>
		internal bool UpdateTable { get; set; }

		/// <summary>
		/// The storage key of key for the given application item; the key itself without one.
		/// </summary>
		internal static string BuildStorageKey(string key, ApplicationItem applicationItem)
		{
			return applicationItem == null ? key : applicationItem.Id.ToString("N") + "." + key;
		}
	}
}
