using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// What the push server tells about the publisher of an app: its applications. Names as the
	/// server's JSON has them.
	/// </summary>
	internal class PublisherData
	{
		public List<PublisherApplication> applications { get; set; }
	}
}
