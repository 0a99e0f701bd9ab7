using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The portal's calls for a form of the app definition: the form's input parameters, the
	/// transformations of its submit, and the submit itself.
	/// </summary>
	internal static class AppdefinitionContext
	{
		/// <summary>
		/// Gets the input parameters of the resource's form (the portal's FormParameters table,
		/// its rows of the resource) on a worker thread; completed gets them as the results, in
		/// the table's order; failed gets the error of a call that failed, timedOut that of a call
		/// that took too long.
		/// </summary>
		internal static void getWSInputParametersByResourceId(object userState, Action<object, CompletedEventArgs> completed, Action<Exception> failed, Action<Exception> timedOut, Guid resourceId)
		{
			UtilityMethods.RunInWorkerThread(() =>
			{
				try
				{
					var rows = Get("FormParameters?ResourceId=" + resourceId);
					var results = rows.Select(row => (object)new WSInputParameter
					{
						Name = Text(row, "Name"),
						ComponentId = Text(row, "ComponentId"),
						Id = Text(row, "Id")
					}).ToArray();
					completed(userState, new CompletedEventArgs(null, false) { Results = results });
				}
				catch (TimeoutException ex)
				{
					timedOut(ex);
				}
				catch (Exception ex)
				{
					failed(ex);
				}
			});
		}

		/// <summary>
		/// The transformations of the given type (e.g. "Submit") of the resource's form: the
		/// portal's FormXslt rows of the resource, type and resource type.
		/// </summary>
		internal static object[] getXSLTArrayByResourceIdAndResourceTypeIdAndXSLTType(int resourceTypeId, Guid resourceId, int xsltTypeId, string xsltType, string resourceType)
		{
			var rows = Get("FormXslt?ResourceId=" + resourceId + "&ResourceTypeId=" + resourceTypeId + "&XsltType=" + Uri.EscapeDataString(xsltType) + "&ResourceType=" + Uri.EscapeDataString(resourceType ?? string.Empty));
			return rows.Select(row => (object)new XSLTItem(row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c]))).ToArray();
		}

		/// <summary>
		/// Posts the parameters' values (by component id; bytes as base64) with the
		/// transformation's id and the language to the portal's call named by the action, on a
		/// worker thread; completed gets the portal's answer.
		/// </summary>
		internal static void doNativeEncodedSubmit(object userState, Action<object, CompletedEventArgs> completed, Action<Exception> failed, Action<float> progress,
			int xsltId, WSInputParameter[] parameters, string language, int resourceTypeId, object attachment, string action, int timeout)
		{
			UtilityMethods.RunInWorkerThread(() =>
			{
				var body = new StringBuilder("xslt=" + xsltId + "&language=" + Uri.EscapeDataString(language ?? string.Empty) + "&resourceType=" + resourceTypeId);
				foreach (var parameter in parameters.Where(p => p != null))
				{
					var bytes = parameter.Value as byte[];
					var value = bytes != null ? Convert.ToBase64String(bytes) : Convert.ToString(parameter.Value);
					body.Append('&').Append(Uri.EscapeDataString(parameter.ComponentId ?? (string)parameter.Id ?? string.Empty)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
				}
				var result = Execute(new ExternalWebCall(LaunchHelper.PortalUrl + action, Environment.DataProviderMethod.POST) { Body = body.ToString() }, timeout);
				progress(1);
				if (result.Error != null)
					failed(result.Error);
				else
					completed(userState, new CompletedEventArgs(null, false) { Results = new object[] { result.Result } });
			});
		}

		static IEnumerable<DataRow> Get(string command)
		{
			var result = Execute(new ExternalWebCall(LaunchHelper.PortalUrl + command, Environment.DataProviderMethod.GET), BootLoader.Timeout);
			if (result.Error != null)
				throw result.Error;
			var data = new DataSet();
			data.ReadXml(new StringReader(result.Result));
			return data.Tables.Count == 0 ? Enumerable.Empty<DataRow>() : data.Tables[0].Rows.Cast<DataRow>();
		}

		/// <summary>
		/// Runs the call, waiting at most the seconds given; a refused call is an error.
		/// </summary>
		static ExternalWebCallResult Execute(ExternalWebCall call, int seconds)
		{
			var running = System.Threading.Tasks.Task.Run(() => IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call));
			if (!running.Wait(TimeSpan.FromSeconds(seconds)))
				throw new TimeoutException(call + " took longer than " + seconds + " seconds");
			var result = running.Result;
			if (result.Error == null && result.StatusCode != 200)
				result.Error = new System.Net.WebException(result.Result);
			return result;
		}

		static string Text(DataRow row, string column)
		{
			return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? row[column].ToString() : null;
		}
	}
}
