using System;

namespace Pelvedor
{
	/// <summary>
	/// Where an image was stored, or that it could not be had.
	/// </summary>
	internal class ImagePathEventArgs : EventArgs
	{
		internal bool HadError { get; set; }

		internal string FilePath { get; set; }
	}
}
