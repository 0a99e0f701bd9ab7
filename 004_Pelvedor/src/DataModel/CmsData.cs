using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelvedor.Services;

namespace Pelvedor.DataModel
{
    [DebuggerDisplay("{Count} items")]
    partial class CmsData : IEnumerable
    {
		/// <summary>
		/// One lock guards both the in-memory dictionary and the content files, so a write and a
		/// clear never interleave.
		/// </summary>
		readonly object syncRoot = new object();

		/// <summary>
		/// The encrypted JSON of every list, keyed by the list's id.
		/// </summary>
		readonly Dictionary<Guid, byte[]> encryptedDictionary = new Dictionary<Guid, byte[]>();

		static string ContentDataDirectory
		{
			get { return System.IO.Path.Combine(FileSystem.DocumentsFolder, "ContentData"); }
		}

		/// <summary>
		/// The lists by name; the first list of a name wins.
		/// </summary>
		internal Dictionary<string, CMSList> Lists
		{
			get
			{
				var lists = new Dictionary<string, CMSList>();
				foreach (var list in Values)
				{
					if (list != null && list.Name != null && !lists.ContainsKey(list.Name))
						lists.Add(list.Name, list);
				}
				return lists;
			}
		}

		/// <summary>
		/// Stores the list under its own id, replacing a list stored there before; null is ignored.
		/// </summary>
		internal void AddAltering(CMSList list)
		{
			if (list == null)
				return;
			Add(list.Id, list);
		}

		/// <summary>
		/// Decrypts every entry; the entries are copied under the lock first.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			List<KeyValuePair<Guid, byte[]>> entries;
			lock (syncRoot)
			{
				entries = encryptedDictionary.ToList();
			}
			foreach (var entry in entries)
			{
				var crypto = new CoffeeEncryption(entry.Key.ToString("N"));
				yield return new KeyValuePair<Guid, CMSList>(entry.Key, JsonConvert.DeserializeObject<CMSList>(crypto.Decrypt(entry.Value)));
			}
		}

        public void Add(Guid key, CMSList value)
		{
			lock (syncRoot) {
                // Each entry is encrypted with a key derived from its own Guid, so entries cannot
                // be decrypted with another entry's key.
                var crypto = new CoffeeEncryption(key.ToString("N"));
                var data = JsonConvert.SerializeObject(value);
                var bytes = crypto.Encrypt(data);

                // The in-memory copy is updated before the file write, so a failed write still
                // leaves the entry in memory.
                encryptedDictionary[key] = bytes;
				var bytesWritten = FilesystemBytesProvider.WriteFileToDirectory(key.ToString(), ContentDataDirectory, bytes);
			}
		}
		public ICollection<CMSList> Values
        {
            get
            {
                // Values are built through the class's own enumerator and copied into a new list,
                // so later adds do not change the returned collection.
                return this.Cast<KeyValuePair<Guid, CMSList>>().Select(x => x.Value).ToList();
            }
        }
		public CMSList this [Guid key]
		{
			set
			{
                Add(key, value);
			}
		}
		public void Add(KeyValuePair<Guid, CMSList> item)
		{
			Add(item.Key, item.Value);
		}
		public void Clear()
		{
			lock (syncRoot)
			{
				encryptedDictionary.Clear();
				// Clearing deletes every file in the content directory, not only the ones this
				// instance wrote.
				FilesystemBytesProvider.DeleteFilesFromDirectory(ContentDataDirectory);
			}
		}
		public void CopyTo(KeyValuePair<Guid, CMSList>[] array, int arrayIndex)
		{
            this.Cast<KeyValuePair<Guid, CMSList>>().ToList().CopyTo(array, arrayIndex);
		}
		public int Count
		{
            get
            {
				lock (syncRoot)
				{
					return encryptedDictionary.Count;
				}
			}
		}
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
    }
}
