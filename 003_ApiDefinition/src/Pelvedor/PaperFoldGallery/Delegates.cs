using System;

using UIKit;
using ObjCRuntime;

namespace Pelvedor.PaperFoldGallery
{
	/// <summary>
	/// Returns the image shown on the given page.
	/// </summary>
	public delegate UIImage ImageAtPageNumber (HCPaperFoldGalleryView galleryView, nint pageNumber);

	/// <summary>
	/// Returns the number of pages in the gallery.
	/// </summary>
	public delegate nint NumberOfItemsInPaperFoldGalleryView (HCPaperFoldGalleryView galleryView);

	/// <summary>
	/// Returns the view shown on the given page.
	/// </summary>
	public delegate UIView ViewAtPageNumber (HCPaperFoldGalleryView galleryView, nint pageNumber);

	/// <summary>
	/// The protocol interface of HCPaperFoldGalleryViewDelegate; its optional methods are the
	/// extension methods in HCPaperFoldGalleryViewDelegate_Extensions.
	/// </summary>
	public interface IHCPaperFoldGalleryViewDelegate : INativeObject, IDisposable
	{
	}
}
