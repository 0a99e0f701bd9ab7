namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// File names the update process reads and writes.
	/// </summary>
	internal static class UpdateFileNames
	{
		/// <summary>
		/// The database an application is loaded into, less its extension.
		/// </summary>
		internal const string sqlliteTemporalLoadDB = "tempload";

		internal const string sqlliteExtension = ".db3";

		/// <summary>
		/// The plain data of an update, while it is installed.
		/// </summary>
		internal const string amSerializadoTemp = "amserializado.tmp";

		/// <summary>
		/// The encrypted data of the installed update.
		/// </summary>
		internal const string amSerializadoServidor = "amserializado.srv";

		/// <summary>
		/// The folder of the structure files of an update.
		/// </summary>
		internal const string amSerializadoCarpetaEstructura = "estructura/";

		/// <summary>
		/// The folder of the content of the previous update in the work folder.
		/// </summary>
		internal const string amUpdateDIR = "update/";

		/// <summary>
		/// The template file of an update.
		/// </summary>
		internal const string amSerializadoPlantilla = "plantilla.xml";

		/// <summary>
		/// The column of an exported table that holds the drawing number of the application a row belongs to.
		/// </summary>
		internal const string xmlmexportacion_WorkFolder = "WorkFolder";
	}
}
