/*
 * Builds the data source for the events of the app's Facebook page. The request URL is the Graph
 * URL plus the page key read from configuration plus "/events". The response's "data" array is
 * then parsed into a list of events.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Pelvedor;
using ObjCRuntime;
using Pelvedor.Dataconnectors.Facebook;

namespace Pelvedor {
	[DataConnector("Events", IosImplLevel.Advanced, "Facebook")]
	[Foundation.Preserve(AllMembers = true)]
	class FacebookEventDataConnector : DataConnector<IDataSource> {
		public FacebookEventDataConnector() {
			
		}

		/// <summary>
		/// The events of the app's Facebook page (setting ASAFBIID), read from the Graph's answer.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties) {
			var source = new FacebookDataSource<List<FacebookModel.Event>>();
			// The page key is read from ConfigManager each time a source is made.
			source.SetNewRequest(FacebookSetup.CreateFacebookRequest(FacebookSetup.GraphUrl + ConfigManager.GetValueForKey("ASAFBIID") + "/events"));
			source.ParseHandler = (json, onError) => JObject.Parse(json)["data"].ToObject<List<FacebookModel.Event>>();
			return source;
		}
	}
}
