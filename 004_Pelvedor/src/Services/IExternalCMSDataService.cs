/*
 * Declares how web-service results become DataSets for an AMWebservice: a raw string, a JSON token
 * or an XML document is converted, and the result can be appended to the CMS data. Execute fetches
 * the data, and the other members cover paging, a local file path and a check for a pending
 * request.
 */
using System.Runtime.CompilerServices;
using Pelvedor.DataModel;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace Pelvedor.Services
{
	internal interface IExternalCMSDataService
	{
        /// <summary>
        /// clearOldData defaults to true; a caller must pass false explicitly to get the other
        /// behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AppendResultToCMSData(DataSet input, AMWebservice webservice, bool clearOldData = true);

        [MethodImpl(MethodImplOptions.NoInlining)]
        DataSet ConvertJsonToDataSet(AMWebservice webservice, JToken jsonObject);

        [MethodImpl(MethodImplOptions.NoInlining)]
        DataSet ConvertWebServiceResultToDataSet(AMWebservice webservice, string result);

        [MethodImpl(MethodImplOptions.NoInlining)]
        DataSet ConvertXmlToDataSet(AMWebservice webservice, XDocument xml);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetNextPageForWebService(AMWebservice webService);

		/// <summary>
		/// The one-argument Execute leaves out forceUpdate; the next overload takes it explicitly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		DataSet Execute(AMWebservice webservice);

        [MethodImpl(MethodImplOptions.NoInlining)]
        DataSet Execute(AMWebservice webservice, bool forceUpdate);

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetLocalFilePath(AMWebservice webservice);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsWebServiceRequestPending(AMWebservice webservice);
	}
}
