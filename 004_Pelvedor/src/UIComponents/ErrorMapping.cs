using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// The errors an operation reports in place of those it meets: the first interceptor that
	/// matches maps it; an error none matches is reported as it is.
	/// </summary>
	internal class ErrorMapping
	{
		readonly List<ErrorInterceptor> interceptors = new List<ErrorInterceptor>();

		internal void AddError(ErrorInterceptor interceptor)
		{
			interceptors.Add(interceptor);
		}

		internal Exception Map(Exception ex)
		{
			var interceptor = interceptors.FirstOrDefault(i => i.Matches(ex));
			return interceptor != null ? interceptor.Map(ex) : ex;
		}
	}
}
