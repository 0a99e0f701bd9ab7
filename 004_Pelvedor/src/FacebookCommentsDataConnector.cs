using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using ObjCRuntime;
using Pelvedor.Dataconnectors.Facebook;


using System.Dynamic;

using WebKit;
using UIKit;
using CoreGraphics;

namespace Pelvedor {
	/// <summary>
	/// Registered with the None implementation level; the class adds no behaviour of its own.
	/// </summary>
	[DataConnector("FacebookComments", IosImplLevel.None, "facebook comments")]
	[Foundation.Preserve(AllMembers = true)]
	class FacebookCommentsDataConnector : DataConnector<IDataSource> {

		public FacebookCommentsDataConnector() {
			
		}

		/// <summary>
		/// The comments of the item's post (its PostId), read from the Graph's answer with the
		/// kept token.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties) {
			var source = new FacebookDataSource<List<FacebookModel.Comment>>();
			source.SetNewRequest(FacebookSetup.CreateFacebookRequest(FacebookSetup.GraphUrl + properties["PostId"] + "/comments"));
			source.ParseHandler = (json, onError) => JObject.Parse(json)["data"].ToObject<List<FacebookModel.Comment>>();
			return source;
		}

	}
}
