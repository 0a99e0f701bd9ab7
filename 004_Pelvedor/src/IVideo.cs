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
	}
}
