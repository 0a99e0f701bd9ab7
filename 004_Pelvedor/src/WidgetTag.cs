using System;
using System.Net;

using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The keys of the texts widgets show.
	/// </summary>
	internal static class WidgetTag
	{
		/// <summary>
		/// The text a form shows when its web service failed: a failure to reach the server has its
		/// own.
		/// </summary>
		internal static string FormMessageFailureAction (Exception exception, AMWebservice webService)
		{
			return exception is WebException || exception is System.Net.Http.HttpRequestException ? "FormMessageFailureConnection" : "FormMessageFailure";
		}
	}
}
