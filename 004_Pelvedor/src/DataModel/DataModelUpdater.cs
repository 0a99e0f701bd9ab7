using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Writes data of one application to its work folder.
	/// </summary>
	internal class DataModelUpdater
	{
		readonly ApplicationInfo application;

		internal DataModelUpdater(ApplicationInfo application)
		{
			this.application = application;
		}

		/// <summary>
		/// Writes content as a JSON object to the file name in the application's work folder.
		/// </summary>
		internal void WriteCache(Dictionary<string, string> content, object name)
		{
			var file = Path.Combine(application.WorkFolder, name.ToString());

			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonConvert.SerializeObject(content, Formatting.Indented));
		}
	}
}
