using System;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// Turns an error that matches into another error.
	/// </summary>
	internal class ErrorInterceptor
	{
		readonly Func<Exception, bool> matches;
		readonly Func<Exception, Exception> map;

		internal ErrorInterceptor(Func<Exception, bool> matches, Func<Exception, Exception> map)
		{
			this.matches = matches;
			this.map = map;
		}

		internal bool Matches(Exception ex)
		{
			return matches(ex);
		}

		internal Exception Map(Exception ex)
		{
			return map(ex);
		}
	}
}
