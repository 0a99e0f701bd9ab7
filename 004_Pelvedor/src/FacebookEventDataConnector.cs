using Newtonsoft.Json.Linq;
using Pelvedor;
using ObjCRuntime;
using Facebook;

namespace Pelvedor {
	/// <summary>
	/// Registered for Events with an Advanced implementation level; the class itself adds no
	/// behaviour.
	/// </summary>
	[DataConnector("Events", IosImplLevel.Advanced, "Facebook")]
	[Foundation.Preserve(AllMembers = true)]
	class FacebookEventDataConnector : DataConnector<IDataSource> {
		public FacebookEventDataConnector() {
			
		}
	}
}
