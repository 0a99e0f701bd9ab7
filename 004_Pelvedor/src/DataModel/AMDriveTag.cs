using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Pelvedor.Services;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// A tag that update packages give applications, with the drawing numbers of the applications
	/// that carry it. The tags are kept in one file of the personalization folder.
	/// </summary>
	internal class AMDriveTag
	{
		internal const string FileName = "tags.json";

		public string Text { get; set; }

		public List<string> Applications { get; set; } = new List<string>();

		public AMDriveTag()
		{
		}

		internal AMDriveTag(string text, string drawingNumber)
		{
			Text = text;
			AppendApplication(drawingNumber);
		}

		/// <summary>
		/// Links the tag to the application; an application is listed once.
		/// </summary>
		internal void AppendApplication(string drawingNumber)
		{
			if (drawingNumber != null && !Applications.Contains(drawingNumber))
				Applications.Add(drawingNumber);
		}

		static string StorePath
		{
			get { return Path.Combine(ContextService.Context.PersonalizationFolder, FileName); }
		}

		/// <summary>
		/// The stored tags; none when nothing is stored yet.
		/// </summary>
		internal static List<AMDriveTag> Load()
		{
			if (!File.Exists(StorePath))
				return new List<AMDriveTag>();
			return JsonConvert.DeserializeObject<List<AMDriveTag>>(File.ReadAllText(StorePath)) ?? new List<AMDriveTag>();
		}

		internal static void Save(List<AMDriveTag> tags)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
			File.WriteAllText(StorePath, JsonConvert.SerializeObject(tags));
		}
	}
}
