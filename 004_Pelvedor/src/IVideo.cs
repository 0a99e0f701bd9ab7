using System;

namespace Pelvedor
{
	/// <summary>
	/// A video that a video source lists (see AMVideo, USVideo, VMVideo, SollevanVideo).
	/// </summary>
	interface IVideo
	{
		string Title { set; }

		string PlayerUrl { set; }

		string Description { set; }

		int Views { set; }

		int Likes { set; }

		/// <summary>
		/// The video's id at its service.
		/// </summary>
		string ContentId { get; }

		string Name { get; }

		int ViewCount { get; }

		/// <summary>
		/// The length in whole minutes.
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Who liked the video.
		/// </summary>
		System.Collections.Generic.List<string> FlashVoters { get; }

		DateTime PubDate { get; }

		/// <summary>
		/// The url of the video's preview image.
		/// </summary>
		string Image { get; }

		/// <summary>
		/// Gets the image at the url ready and then calls back with that url.
		/// </summary>
		void SetVideoImage(string url, Action<string> loaded);

		/// <summary>
		/// Drops the image request still pending, if any.
		/// </summary>
		void CancelGetVideoImage();

		/// <summary>
		/// The id by which the backend's video call knows the video.
		/// </summary>
		string VimeoId { get; }

		/// <summary>
		/// A video of the app itself, which opens without the subscribe question.
		/// </summary>
		bool IsSystemVideo { get; }

		/// <summary>
		/// The application item the video belongs to, if any.
		/// </summary>
		Guid? ApplicationItemId { get; }
	}
}
