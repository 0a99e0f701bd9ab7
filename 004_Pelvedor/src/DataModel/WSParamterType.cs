namespace Pelvedor.DataModel
{
	/// <summary>
	/// Whether the user may edit a web service input parameter or its value is protected.
	/// </summary>
	internal enum WSParamterType
	{
		ParameterTypeEditable,
		ParameterTypeProtected
	}
}
