namespace Pelvedor
{
	/// <summary>
	/// The answer of the backend's subscribed call: whether the device follows the video's list.
	/// </summary>
	class ShouldSubscribeToVideoResponse
	{
		public bool HasSubscribed { get; set; }
	}
}
