namespace Pelvedor.DataModel
{
	/// <summary>
	/// Where the value of a web service input parameter comes from.
	/// </summary>
	internal enum InputParameterKind
	{
		ContentParameter,
		ConstantParameter,
		ImportParameter,
		AuthorizationParameter,
		SessionAuthorizationParameter
	}
}
