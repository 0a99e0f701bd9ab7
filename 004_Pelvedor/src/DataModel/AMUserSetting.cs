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
		/// <summary>
		/// Raw bytes, so any value can be stored once it is encoded.
		/// </summary>
		private byte[] value;

		internal string Key
		{
			set
			{
			}
		}

		internal string StorageKey
		{
			set
			{
			}
		}

		internal byte[] Value
		{
			set
			{
			}
		}

		/// <summary>
		/// Nullable, so a setting does not have to be tied to an application item.
		/// </summary>
		internal Guid? ApplicationItemId
		{
			set
			{
			}
		}

	}
}
