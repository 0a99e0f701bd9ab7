using System;

namespace Pelvedor
{
	/// <summary>
	/// The settings of the application in front that the runtime reads.
	/// </summary>
	internal class AppDetails
	{
		internal AppDetails (bool usageStatisticsEnabled)
		{
			UsageStatisticsEnabled = usageStatisticsEnabled;
		}

		/// <summary>
		/// Whether the use of the application may be recorded.
		/// </summary>
		internal bool UsageStatisticsEnabled { get; private set; }
	}
}
