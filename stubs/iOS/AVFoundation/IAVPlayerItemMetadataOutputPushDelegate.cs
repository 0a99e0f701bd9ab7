// Stand-in of the iOS SDK: the protocol of an object told of a player item's timed metadata; no
// metadata is pushed here.
namespace AVFoundation
{
	public interface IAVPlayerItemMetadataOutputPushDelegate
	{
	}
}
