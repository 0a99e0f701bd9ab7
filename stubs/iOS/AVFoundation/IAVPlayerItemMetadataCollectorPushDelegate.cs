// Stand-in of the iOS SDK: the protocol of an object told of a player item's collected metadata
// groups; none are collected here.
namespace AVFoundation
{
	public interface IAVPlayerItemMetadataCollectorPushDelegate
	{
	}
}
