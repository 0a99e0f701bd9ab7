using System;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// A data source could not be updated; the message tells why.
	/// </summary>
	internal class DataSourceUpdateFailedException : Exception
	{
		internal DataSourceUpdateFailedException(string format, string name) : base(string.Format(format, name))
		{
		}

		internal DataSourceUpdateFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
