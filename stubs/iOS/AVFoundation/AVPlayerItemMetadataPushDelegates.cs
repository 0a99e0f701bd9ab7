// Stand-in of the iOS SDK: the protocols through which a player item's metadata output and collector push
// metadata; no media is read here, so nothing is pushed.
namespace AVFoundation
{
	public interface IAVPlayerItemMetadataOutputPushDelegate
	{
	}

	public interface IAVPlayerItemMetadataCollectorPushDelegate
	{
	}
}
