using System;
using Foundation;
namespace Pelvedor
{
  /// <summary>
  /// Registers this connector under several data source names. The VideoNew entry has its own
  /// number and label, different from the Vimeo connector's.
  /// </summary>
  [DataConnector("VideoLosseVideosDataSource", 0), DataConnector("VideoVimeoChannelDataSource", 0), DataConnector("VideoUStreamDataSource", 0), DataConnector("VideoNew", 3, "Losse videos"), Preserve(AllMembers = true)]
	internal class VDDataConnector : DataConnector<IDataSource>
	{
    #region base overrides
		public VDDataConnector ()
		{
		}

		/// <summary>
		/// The videos come from the web call of the name the connector is registered under; each
		/// item keeps its own file.
		/// </summary>
		protected override IDataSource MakeDataSource (ApplicationItem properties)
		{
			var name = ConnectorName ?? "VideoLosseVideosDataSource";
			return new WebcallDataSource (() => name, name, name + "_" + properties.Id + ".xml");
		}
    #endregion
  }
}
