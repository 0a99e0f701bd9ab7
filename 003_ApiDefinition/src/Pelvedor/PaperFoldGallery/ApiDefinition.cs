using System;

using Foundation;
using UIKit;
using ObjCRuntime;
using CoreGraphics;
using System.Diagnostics;

namespace Pelvedor.PaperFoldGallery
{
	/// <summary>
	/// Carries the page reached once scrolling to a new page completes. PageNumber is the native
	/// NSInteger as given, with no range check, so handlers should check it against the page count
	/// before using it as an index.
	/// </summary>
	public class DidScrollToPageNumberEventArgs : EventArgs
	{
		/// <summary>
		/// Keeps the debugger from stepping into this trivial constructor while tracing event
		/// dispatch.
		/// </summary>
		[DebuggerStepThrough]
		public DidScrollToPageNumberEventArgs (nint pageNumber)
		{
			// The value is stored as given. Zero and negative numbers pass through unchanged.
			PageNumber = pageNumber;
		}

		/// <summary>
		/// Gets or sets the page number.
		/// </summary>
		/// <value>The page number.</value>
		public nint PageNumber { [DebuggerStepThrough] set; [DebuggerStepThrough] get; }

	}

	/// <summary>
	/// Carries the target page and the current distance while a fold is in progress. It can be
	/// raised many times during one gesture, so handlers should stay cheap.
	/// </summary>
	public class WillFoldToPageNumberEventArgs : EventArgs
	{
		/// <summary>
		/// Keeps the debugger from stepping into this trivial constructor.
		/// </summary>
		[DebuggerStepThrough]
		public WillFoldToPageNumberEventArgs (nint pageNumber, nfloat foldDistance)
		{
			// Both values are copied from the native callback and are not validated. FoldDistance
			// is an nfloat, so its size follows the platform's CGFloat.
			PageNumber = pageNumber;
			FoldDistance = foldDistance;
		}

		/// <summary>
		/// Gets or sets the fold distance.
		/// </summary>
		/// <value>The fold distance.</value>
		public nfloat FoldDistance{ [DebuggerStepThrough] set; [DebuggerStepThrough] get; }

		/// <summary>
		/// Gets or sets the page number.
		/// </summary>
		/// <value>The page number.</value>
		public nint PageNumber { [DebuggerStepThrough] set; [DebuggerStepThrough] get; }


	}

	/// <summary>
	/// Mirrors WillFoldToPageNumberEventArgs for the unfold direction. It is also raised repeatedly
	/// while the unfold is in progress.
	/// </summary>
	public class WillUnfoldToPageNumberEventArgs : EventArgs
	{
		/// <summary>
		/// Keeps the debugger from stepping into this trivial constructor.
		/// </summary>
		[DebuggerStepThrough]
		public WillUnfoldToPageNumberEventArgs (nint pageNumber, nfloat unfoldDistance)
		{
			// Both values are stored as given from native code, with no range check.
			PageNumber = pageNumber;
			UnfoldDistance = unfoldDistance;
		}

		/// <summary>
		/// Gets or sets the page number.
		/// </summary>
		/// <value>The page number.</value>
		public nint PageNumber { [DebuggerStepThrough] set; [DebuggerStepThrough] get; }

		/// <summary>
		/// Gets or sets the unfold distance.
		/// </summary>
		/// <value>The unfold distance.</value>
		public nfloat UnfoldDistance { [DebuggerStepThrough] set; [DebuggerStepThrough] get; }

	}

	/// <summary>
	/// Default bodies for the delegate protocol's optional methods. They do nothing, so calling
	/// them on a delegate that does not implement one is harmless.
	/// </summary>
	public static class HCPaperFoldGalleryViewDelegate_Extensions
	{
		/// <summary>
		/// Gets called whenever the paper fold view completes scrolling to a new page.
		/// </summary>
		/// <param name="galleryView">The gallery view.</param>
		/// <param name="pageNumber">The page number.</param>
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void DidScrollToPageNumber (this IHCPaperFoldGalleryViewDelegate This, HCPaperFoldGalleryView galleryView, nint pageNumber)
		{

		}

		/// <summary>
		/// Gets called while the paper fold view folds.
		/// </summary>
		/// <param name="galleryView">The gallery view.</param>
		/// <param name="pageNumber">The page number.</param>
		/// <param name="foldDistance">The fold distance.</param>
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void WillFoldToPageNumber (this IHCPaperFoldGalleryViewDelegate This, HCPaperFoldGalleryView galleryView, nint pageNumber, nfloat foldDistance)
		{

		}

		/// <summary>
		/// Gets called while the paper fold view unfolds.
		/// </summary>
		/// <param name="galleryView">The gallery view.</param>
		/// <param name="pageNumber">The page number.</param>
		/// <param name="unfoldDistance">The unfold distance.</param>
		[BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void WillUnfoldToPageNumber (this IHCPaperFoldGalleryViewDelegate This, HCPaperFoldGalleryView galleryView, nint pageNumber, nfloat unfoldDistance)
		{

		}
	}

	// @interface HCPaperFoldGalleryView : UIView
	[BaseType (typeof(UIView))]
	public interface HCPaperFoldGalleryView
	{
		// -(void)bouncesToHintNextPage;
		[Export ("bouncesToHintNextPage")]
		void BouncesToHintNextPage ();

		// -(void)reloadData;
		[Export ("reloadData")]
		void ReloadData ();

		// -(void)setPageNumber:(NSInteger)pageNumber animated:(BOOL)animated;
		[Export ("setPageNumber:animated:")]
		void SetPageNumber (nint pageNumber, bool animated);

		// @property (nonatomic) BOOL allowDraggingBeforeAnimationCompletes;
		[Export ("setAllowDraggingBeforeAnimationCompletes:")]
		bool AllowDraggingBeforeAnimationCompletes { set; }

		// @property (nonatomic, strong) id<HCPaperFoldGalleryViewDatasource> datasource;
		[Export ("setDatasource:", ArgumentSemantic.Assign), NullAllowed]
		HCPaperFoldGalleryViewDatasource Datasource { set; }

		// @property (nonatomic, strong) id<HCPaperFoldGalleryViewDelegate> delegate;
		[Export ("setDelegate:", ArgumentSemantic.Assign), NullAllowed]
		HCPaperFoldGalleryViewDelegate Delegate { set; }

		// @property (nonatomic) NSInteger pageNumber;
		[Export ("setPageNumber:")]
		nint PageNumber { set; }

		// @property (nonatomic) BOOL useCacheImages;
		[Export ("setUseCacheImages:")]
		bool UseCacheImages { set; }
		
		/// <summary>
		/// Sets the method to be called per page.
		/// </summary>
		/// <value>The image delegate.</value>
		ImageAtPageNumber ImageAtPageNumber {set;}

		/// <summary>
		/// Sets the method to be called to get the number of objects in the gallery.
		/// </summary>
		/// <value>The number of items in paper fold gallery view.</value>
		NumberOfItemsInPaperFoldGalleryView NumberOfItemsInPaperFoldGalleryView {set;}

		/// <summary>
		/// Raised from the delegate's paperFoldGalleryView:didScrollToPageNumber: callback, with
		/// its page number wrapped in DidScrollToPageNumberEventArgs.
		/// </summary>
		event EventHandler<DidScrollToPageNumberEventArgs> DidScrollToPageNumber;

		/// <summary>
		/// Sets the method to be called per page.
		/// </summary>
		/// <value>The view delegate.</value>
		ViewAtPageNumber ViewAtPageNumber {set;}


		/// <summary>
		/// Raised from paperFoldGalleryView:willFoldToPageNumber:foldDistance:, and can fire
		/// repeatedly during one fold.
		/// </summary>
		event EventHandler<WillFoldToPageNumberEventArgs> WillFoldToPageNumber;

		/// <summary>
		/// Raised from paperFoldGalleryView:willUnfoldToPageNumber:unfoldDistance:, and can fire
		/// repeatedly during one unfold.
		/// </summary>
		event EventHandler<WillUnfoldToPageNumberEventArgs> WillUnfoldToPageNumber;
	}

	// enum : unsigned int
	public enum FoldDirection : uint
	{
		/// <summary>
		/// These values must match the native enum. Horizontal right-to-left is 0, left-to-right is
		/// 1 and Vertical is 2. Reordering or inserting members changes the numbers that cross to
		/// native code.
		/// </summary>
		HorizontalRightToLeft = 0,
		HorizontalLeftToRight,
		Vertical
	}

	// enum : unsigned int
	public enum FoldState : uint
	{
		/// <summary>
		/// These match the native enum in the same way: Closed is 0, Opened is 1 and Transition is
		/// 2. Keep this order, because the raw values are what native code sees.
		/// </summary>
		Closed = 0,
		Opened,
		Transition
	}

	// @interface HCPaperFoldGalleryCellView : UIView
	[BaseType (typeof(UIView))]
	interface HCPaperFoldGalleryCellView
	{
		// -(void)viewDidAppear;
		[Export ("viewDidAppear")]
		void ViewDidAppear ();

		// -(void)viewDidDisappear;
		[Export ("viewDidDisappear")]
		void ViewDidDisappear ();

		// @property (copy, nonatomic) NSString * identifier;
		[Export ("setIdentifier:", ArgumentSemantic.Copy)]
		NSString Identifier { set; }

		// @property (nonatomic) NSInteger pageNumber;
		[Export ("setPageNumber:")]
		nint PageNumber { set; }
	}

	// @protocol HCPaperFoldGalleryViewDatasource <NSObject>
	[BaseType (typeof(NSObject))]
	public interface HCPaperFoldGalleryViewDatasource
	{
	}

	// @protocol HCPaperFoldGalleryViewDelegate <NSObject>
	[BaseType (typeof(NSObject))]
	[Protocol]
	[Model]
	public interface HCPaperFoldGalleryViewDelegate
	{
		// @optional -(void)paperFoldGalleryView:(HCPaperFoldGalleryView *)galleryView didScrollToPageNumber:(NSInteger)pageNumber;
		[Export ("paperFoldGalleryView:didScrollToPageNumber:")]
		void DidScrollToPageNumber (HCPaperFoldGalleryView galleryView, nint pageNumber);

		// @optional -(void)paperFoldGalleryView:(HCPaperFoldGalleryView *)galleryView willFoldToPageNumber:(NSInteger)pageNumber foldDistance:(CGFloat)foldDistance;
		[Export ("paperFoldGalleryView:willFoldToPageNumber:foldDistance:")]
		void WillFoldToPageNumber (HCPaperFoldGalleryView galleryView, nint pageNumber, nfloat foldDistance);

		// @optional -(void)paperFoldGalleryView:(HCPaperFoldGalleryView *)galleryView willUnfoldToPageNumber:(NSInteger)pageNumber unfoldDistance:(CGFloat)unfoldDistance;
		[Export ("paperFoldGalleryView:willUnfoldToPageNumber:unfoldDistance:")]
		void WillUnfoldToPageNumber (HCPaperFoldGalleryView galleryView, nint pageNumber, nfloat unfoldDistance);
	}
}
