using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The backend environments the app knows, kept as JSON in the data folder. Every store works on
	/// the same list, so an item changed through one store is saved by the next.
	/// </summary>
	internal class AMEnvironmentStore
	{
		static readonly object sync = new object();
		static List<AMEnvironmentItem> items;
		static AMEnvironmentItem savedCurrent;

		static string StorePath
		{
			get { return DataFolderService.GetDatafilePath("environments"); }
		}

		/// <summary>
		/// The environments, read from the data folder on first use; empty when none were saved.
		/// </summary>
		internal List<AMEnvironmentItem> Items
		{
			get
			{
				lock (sync)
				{
					if (items == null)
					{
						items = File.Exists(StorePath)
							? Newtonsoft.Json.JsonConvert.DeserializeObject<List<AMEnvironmentItem>>(File.ReadAllText(StorePath)) ?? new List<AMEnvironmentItem>()
							: new List<AMEnvironmentItem>();
						savedCurrent = items.FirstOrDefault(item => item.IsCurrent);
					}
					return items;
				}
			}
		}

		/// <summary>
		/// The environment in use; null when none was chosen.
		/// </summary>
		internal AMEnvironmentItem Current
		{
			get { return Items.FirstOrDefault(item => item.IsCurrent); }
		}

		/// <summary>
		/// Writes the environments. An item newly marked as current becomes the only current one.
		/// </summary>
		internal void SaveItems()
		{
			var all = Items;
			lock (sync)
			{
				var current = all.LastOrDefault(item => item.IsCurrent && item != savedCurrent) ?? all.FirstOrDefault(item => item.IsCurrent);
				foreach (var item in all)
					item.IsCurrent = item == current;
				savedCurrent = current;
				File.WriteAllText(StorePath, Newtonsoft.Json.JsonConvert.SerializeObject(all));
			}
		}
	}
}
