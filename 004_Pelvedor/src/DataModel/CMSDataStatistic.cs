using System;
using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// A mark that a user did something with an item (e.g. "read"), kept to be reported.
	/// </summary>
	internal class CMSDataStatistic
	{
		static readonly List<CMSDataStatistic> statistics = new List<CMSDataStatistic>();

		internal Guid ApplicationUserIdentifier { get; set; }

		internal string ApplicationUserName { get; set; }

		internal string ApplicationItemDescription { get; set; }

		internal Guid ApplicationIdentifier { get; set; }

		internal string DataField { get; set; }

		internal static void Add(CMSDataStatistic statistic)
		{
			lock (statistics)
				statistics.Add(statistic);
		}
	}
}
