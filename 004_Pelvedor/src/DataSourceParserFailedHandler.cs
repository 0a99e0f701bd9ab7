using System;

namespace Pelvedor
{
	/// <summary>
	/// Told when downloaded data could not be parsed; ex is what went wrong.
	/// </summary>
	internal delegate void DataSourceParserFailedHandler (object ex);
}
