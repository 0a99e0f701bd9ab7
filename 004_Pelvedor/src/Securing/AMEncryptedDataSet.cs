using System.Data;
using System.IO;

namespace Pelvedor.Securing
{
	/// <summary>
	/// An update package waiting in the working folder of an application, as the update service
	/// left it, until it is installed.
	/// </summary>
	internal class AMEncryptedDataSet
	{
		/// <summary>
		/// The file of the pending package in the working folder.
		/// </summary>
		internal const string FileName = "update.amu";

		readonly string path;

		AMEncryptedDataSet(string path, DataSet dataSet)
		{
			this.path = path;
			DataSet = dataSet;
		}

		/// <summary>
		/// The data of the package, with its schema.
		/// </summary>
		internal DataSet DataSet { get; private set; }

		/// <summary>
		/// Whether a package is waiting for the application; update is the package, null when none is.
		/// </summary>
		internal static bool UpdatePending(ApplicationInfo application, out AMEncryptedDataSet update)
		{
			update = null;
			string path = Path.Combine(application.WorkFolder, FileName);
			if (!File.Exists(path))
				return false;
			var dataSet = new DataSet();
			dataSet.ReadXml(path, XmlReadMode.ReadSchema);
			update = new AMEncryptedDataSet(path, dataSet);
			return true;
		}

		/// <summary>
		/// Removes the package from the working folder.
		/// </summary>
		internal void Remove()
		{
			if (File.Exists(path))
				File.Delete(path);
		}
	}
}
