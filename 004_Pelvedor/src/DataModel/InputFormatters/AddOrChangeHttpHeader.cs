namespace Pelvedor.DataModel.InputFormatters
{
	/// <summary>
	/// Sets one HTTP header of a web service call: added when the call has none of that name,
	/// changed when it has.
	/// </summary>
	internal class AddOrChangeHttpHeader
	{
		readonly string name;
		readonly string value;

		internal AddOrChangeHttpHeader(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		internal void HandleInbound(ExternalWebCall call)
		{
			call.Headers[name] = value ?? string.Empty;
		}
	}
}
