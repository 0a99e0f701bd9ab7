using System.Data;
using System.IO;

namespace Pelvedor.Services
{
	/// <summary>
	/// Keeps the unpacked package of an application in the application folder: its design and its
	/// content, each as a data set with its schema ("&lt;id&gt;.design.xml", "&lt;id&gt;.content.xml").
	/// </summary>
	internal class ApplicationChachingService
	{
		static string PackagePath(ApplicationInfo application, string part)
		{
			var id = application.DrawingNumber ?? application.Name ?? "application";
			return Path.Combine(DataFolderService.GetFolder("application"), id + "." + part + ".xml");
		}

		/// <summary>
		/// Loads the cached design and content into the application; a part that is not cached gives
		/// an empty data set.
		/// </summary>
		internal void Unpack(ApplicationInfo application)
		{
			application.designData = Read(PackagePath(application, "design"));
			application.contentData = Read(PackagePath(application, "content"));
		}

		/// <summary>
		/// Writes the application's design and content to the cache; a part the application does not
		/// hold is left as it is.
		/// </summary>
		internal void Store(ApplicationInfo application)
		{
			if (application.designData != null)
				application.designData.WriteXml(PackagePath(application, "design"), XmlWriteMode.WriteSchema);
			if (application.contentData != null)
				application.contentData.WriteXml(PackagePath(application, "content"), XmlWriteMode.WriteSchema);
		}

		static DataSet Read(string path)
		{
			var data = new DataSet();
			if (File.Exists(path))
				data.ReadXml(path, XmlReadMode.ReadSchema);
			return data;
		}
	}
}
