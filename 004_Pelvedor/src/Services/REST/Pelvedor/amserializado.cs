namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The amserializado table of an update package: the serialized objects of an application.
	/// </summary>
	internal static class amserializado
	{
		internal const string TableName = "amserializado";
	}
}
