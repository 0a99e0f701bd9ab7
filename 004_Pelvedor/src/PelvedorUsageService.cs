using System;
using System.Data;

using Pelvedor.SollevanUsage;

namespace Pelvedor
{
	/// <summary>
	/// Preserve stops the iOS linker from removing members that are only reached by reflection.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	class PelvedorUsageService : IPelvedorUsageService, ICommandMethodLibrary
	{
		protected UsageWebService client;

		public void HandleTransferProgress(int current, int total, int bps, bool reading)
		{
		}

		public event TransferProgressDelegate Transfer;

		public event ProgressCallback Progress;

		public void Start(string url) {
		}

		public void SaveLikes(Guid applicationId, DataSet changes) {
		}

		public void SaveLogs(Guid applicationId, DataSet changes) {
		}

		/// <summary>
		/// Geo registration takes decimal coordinates while the update takes double, so callers
		/// must convert between the two.
		/// </summary>
		public void NotificationRegisterGeo(decimal latitude, decimal longitude) {
		}

		public void NotificationUpdateGeo(double latitude, double longitude) {
		}

		/// <summary>
		/// Get-only with no initializer, so it stays at the default ExposureLevel unless a
		/// constructor sets it.
		/// </summary>
		public ExposureLevel LevelOfExposure { get; }

		public string Name { get; }

		public void Initialize() {
		}
	}
}
