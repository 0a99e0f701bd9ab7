using Newtonsoft.Json.Linq;

using Facebook;
using ObjCRuntime;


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

	}
}
