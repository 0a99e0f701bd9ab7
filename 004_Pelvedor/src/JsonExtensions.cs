namespace Pelvedor
{
	/// <summary>
	/// JSON text of objects.
	/// </summary>
	internal static class JsonExtensions
	{
		internal static string ToJSONString(this object value)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(value);
		}
	}
}
