using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Opens the device's share dialog for a video through the share service.
	/// </summary>
	class Sharer
	{
		internal static Sharer Instance { get; } = new Sharer();

		/// <summary>
		/// Shares the video's name and image; nothing happens when no share service is registered.
		/// </summary>
		internal void OpenShareDialog(IVideo video)
		{
			var service = IoC.ServiceLocator.Get<IShareService>();
			if (service == null || video == null)
				return;
			service.Share(video.Name, video.Image, null);
		}
	}
}
