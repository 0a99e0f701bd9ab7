#pragma warning disable 1591

using System;
using ObjCRuntime;
using UIKit;

namespace ApiDefinition {
	/// <summary>
	/// Each extern binds the same few C entry points in libobjc under a different managed
	/// signature, so the marshaller passes arguments and reads results with the right types and
	/// registers. Names follow the pattern returnType_objc_msgSend[Super][_stret]_argumentTypes.
	/// For example, nfloat_objc_msgSend returns an nfloat from a selector that takes no arguments,
	/// and void_objc_msgSend_bool sends one bool and ignores the result.
	/// </summary>
	internal class Messaging {
		internal static System.Reflection.Assembly this_assembly;
		/// <summary>
		/// Absolute path of the Objective-C runtime library on Apple platforms. Every DllImport
		/// below resolves its entry point from this one library.
		/// </summary>
		const string LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";
	
					/// <summary>
					/// Plain send: the receiver is an object handle, and the selector is a
					/// registered selector handle. The returned nint is usually another object
					/// handle, or zero for nil.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nint IntPtr_objc_msgSend (nint receiever, nint selector);

					/// <summary>
					/// objc_msgSendSuper expects its first argument to point to an objc_super
					/// structure (the receiver plus the class to start the lookup from), not to a
					/// bare object. This lets a subclass call the inherited implementation of a
					/// selector.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nint IntPtr_objc_msgSendSuper (nint receiever, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nint IntPtr_objc_msgSend_IntPtr (nint receiever, nint selector, nint arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nint IntPtr_objc_msgSendSuper_IntPtr (nint receiever, nint selector, nint arg1);

					/// <summary>
					/// nfloat matches CGFloat, so the result is 32 or 64 bits wide depending on the
					/// process. It fits the getter or setter of a property such as
					/// setClusteringCellSize:.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nfloat nfloat_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nfloat nfloat_objc_msgSendSuper (nint receiver, nint selector);

					/// <summary>
					/// Sends one nfloat argument and ignores any return value, which is the shape
					/// of a one-argument setter.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_nfloat (nint receiver, nint selector, nfloat arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_nfloat (nint receiver, nint selector, nfloat arg1);

					/// <summary>
					/// Reads an Objective-C BOOL result as a managed bool through the default bool
					/// marshalling.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern bool bool_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern bool bool_objc_msgSendSuper (nint receiver, nint selector);

					/// <summary>
					/// Passes a managed bool as the single argument, which fits setters like
					/// setClusteringEnabled:.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_bool (nint receiver, nint selector, bool arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_bool (nint receiver, nint selector, bool arg1);

					/// <summary>
					/// nuint matches NSUInteger, which is unsigned and pointer-sized. A negative
					/// count or threshold cannot be expressed through this signature.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nuint nuint_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nuint nuint_objc_msgSendSuper (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_nuint (nint receiver, nint selector, nuint arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_nuint (nint receiver, nint selector, nuint arg1);

					/// <summary>
					/// Sends one pointer-sized argument, such as an object or Class handle, and
					/// returns nothing. This matches setters like setDefaultClusterViewClass: or
					/// setSkipAnnotations:.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_IntPtr (nint receiver, nint selector, nint arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_IntPtr (nint receiver, nint selector, nint arg1);

					/// <summary>
					/// Sends a selector with no arguments and no result, such as recluster.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper (nint receiver, nint selector);

					/// <summary>
					/// Returns the MKMapRect struct by value. This only matches the native ABI on
					/// architectures where a struct of this size comes back in registers.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::MapKit.MKMapRect MKMapRect_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::MapKit.MKMapRect MKMapRect_objc_msgSendSuper (nint receiver, nint selector);

					/// <summary>
					/// _stret entry points are for architectures that return large structs through
					/// a hidden pointer. The out parameter is that pointer, so retval is filled in
					/// place and the receiver and selector shift to the next argument slots.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void MKMapRect_objc_msgSend_stret (out global::MapKit.MKMapRect retval, nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void MKMapRect_objc_msgSendSuper_stret (out global::MapKit.MKMapRect retval, nint receiver, nint selector);

					/// <summary>
					/// MKMapPoint is two doubles; this returns it by value. The _stret pair below
					/// covers architectures that return it through memory instead.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::MapKit.MKMapPoint MKMapPoint_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::MapKit.MKMapPoint MKMapPoint_objc_msgSendSuper (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void MKMapPoint_objc_msgSend_stret (out global::MapKit.MKMapPoint retval, nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void MKMapPoint_objc_msgSendSuper_stret (out global::MapKit.MKMapPoint retval, nint receiver, nint selector);

					/// <summary>
					/// CLLocationCoordinate2D is a latitude and longitude pair of doubles. It is
					/// read the same way as MKMapPoint, with a by-value form and a _stret form.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::CoreLocation.CLLocationCoordinate2D CLLocationCoordinate2D_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::CoreLocation.CLLocationCoordinate2D CLLocationCoordinate2D_objc_msgSendSuper (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void CLLocationCoordinate2D_objc_msgSend_stret (out global::CoreLocation.CLLocationCoordinate2D retval, nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void CLLocationCoordinate2D_objc_msgSendSuper_stret (out global::CoreLocation.CLLocationCoordinate2D retval, nint receiver, nint selector);

					/// <summary>
					/// Passes an MKMapPoint by value, which fits addMapPoint: and removeMapPoint:
					/// on the cluster class.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_MKMapPoint (nint receiver, nint selector, global::MapKit.MKMapPoint arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_MKMapPoint (nint receiver, nint selector, global::MapKit.MKMapPoint arg1);

					/// <summary>
					/// Two object-handle arguments and an object-handle result.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nint IntPtr_objc_msgSend_IntPtr_IntPtr (nint receiver, nint selector, nint arg1, nint arg2);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern nint IntPtr_objc_msgSendSuper_IntPtr_IntPtr (nint receiver, nint selector, nint arg1, nint arg2);

					/// <summary>
					/// UIEdgeInsets is four nfloat values (top, left, bottom, right). Because of
					/// that size, both a by-value form and a _stret form are bound.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::UIKit.UIEdgeInsets UIEdgeInsets_objc_msgSend (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern global::UIKit.UIEdgeInsets UIEdgeInsets_objc_msgSendSuper (nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void UIEdgeInsets_objc_msgSend_stret (out global::UIKit.UIEdgeInsets retval, nint receiver, nint selector);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper_stret")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void UIEdgeInsets_objc_msgSendSuper_stret (out global::UIKit.UIEdgeInsets retval, nint receiver, nint selector);

					/// <summary>
					/// Passes a UIEdgeInsets struct by value, which fits the setEdgeInsets:
					/// selector.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_UIEdgeInsets (nint receiver, nint selector, global::UIKit.UIEdgeInsets arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_UIEdgeInsets (nint receiver, nint selector, global::UIKit.UIEdgeInsets arg1);

					/// <summary>
					/// Passes a CGRect by value, which fits drawRect:, where the rectangle is the
					/// area to be redrawn.
					/// </summary>
					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSend_CGRect (nint receiver, nint selector, global::CoreGraphics.CGRect arg1);

					[global::System.Runtime.InteropServices.DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
					[global::System.Runtime.CompilerServices.MethodImpl (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					public static extern void void_objc_msgSendSuper_CGRect (nint receiver, nint selector, global::CoreGraphics.CGRect arg1);

	}
}

namespace Pelvedor.SuperPin {
	/// <summary>
	/// The true argument marks this type as a wrapper around an Objective-C class named SPMapView
	/// that already exists, so the runtime does not generate a new native class for it. Because it
	/// derives from MKMapView, it can be used wherever a MapKit map view is expected.
	/// </summary>
	[global::Foundation.Register ("SPMapView", true)]
	public class SPMapView : global::MapKit.MKMapView {
		/// <summary>
		/// Exported under the selector recluster, which takes no arguments and returns nothing.
		/// </summary>
		[global::Foundation.Export ("recluster")]
		public virtual void Recluster ()
		{
		}
	
		/// <summary>
		/// Set-only: managed code can assign this value but has no getter to read it back. The
		/// Assign semantic copies the nfloat value directly, with no retain.
		/// </summary>
		public virtual nfloat ClusteringCellSize {
			[global::Foundation.Export ("setClusteringCellSize:", ArgumentSemantic.Assign)]
			set {
			}
		}
	
		/// <summary>
		/// Set-only bool bound to setClusteringEnabled:; there is no getter.
		/// </summary>
		public virtual bool ClusteringEnabled {
			[global::Foundation.Export ("setClusteringEnabled:", ArgumentSemantic.Assign)]
			set {
			}
		}
	
		/// <summary>
		/// Takes an nuint, so the threshold is unsigned and pointer-sized. A negative value cannot
		/// be assigned.
		/// </summary>
		public virtual nuint ClusteringThreshold {
			[global::Foundation.Export ("setClusteringThreshold:", ArgumentSemantic.Assign)]
			set {
			}
		}
	
		/// <summary>
		/// Takes an ObjCRuntime.Class, which is an Objective-C class object rather than an
		/// instance. Assign means the map view keeps no owning reference to it.
		/// </summary>
		public virtual Class DefaultClusterViewClass {
			[global::Foundation.Export ("setDefaultClusterViewClass:", ArgumentSemantic.Assign)]
			set {
			}
		}
	
		/// <summary>
		/// Copy semantic: the Objective-C side takes its own copy of the array, so changing the
		/// managed array after assignment does not change what was stored.
		/// </summary>
		public virtual global::Foundation.NSObject[] SkipAnnotations {
			[global::Foundation.Export ("setSkipAnnotations:", ArgumentSemantic.Copy)]
			set {
			}
		}
	
		/// <summary>
		/// Adds no cleanup of its own. Forwarding disposing to base lets NSObject release the
		/// native object reference.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}

	}

	[global::Foundation.Register ("SPCluster", true)]
	public partial class SPCluster : global::Foundation.NSObject, global::MapKit.IMKAnnotation {
		/// <summary>
		/// SPCluster is an NSObject that implements IMKAnnotation, so a cluster can be placed on a
		/// map like any other annotation. This method is bound to addAnnotation: and takes one
		/// MKAnnotation.
		/// </summary>
		[global::Foundation.Export ("addAnnotation:")]
		public virtual void AddAnnotation (global::MapKit.MKAnnotation annotation)
		{
		}
		/// <summary>
		/// MKMapPoint is passed by value, so the caller's point is copied into the call.
		/// </summary>
		[global::Foundation.Export ("addMapPoint:")]
		public virtual void AddMapPoint (global::MapKit.MKMapPoint point)
		{
		}
		/// <summary>
		/// Bound to removeMapPoint:. It takes the point by value, the same way addMapPoint: does.
		/// </summary>
		[global::Foundation.Export ("removeMapPoint:")]
		public virtual void RemoveMapPoint (global::MapKit.MKMapPoint point)
		{
		}
	}

	/// <summary>
	/// Wraps an Objective-C class named SPClusterView that already exists. Because it derives from
	/// MKAnnotationView, a map view can show it as the view for an annotation.
	/// </summary>
	[global::Foundation.Register ("SPClusterView", true)]
	public class SPClusterView : global::MapKit.MKAnnotationView {
		/// <summary>
		/// drawRect: is the UIKit drawing selector. UIKit calls it with the rectangle that needs
		/// redrawing, in the view's own coordinates.
		/// </summary>
		[global::Foundation.Export ("drawRect:")]
		public virtual void DrawRect (global::CoreGraphics.CGRect rect)
		{
		}
	
		/// <summary>
		/// Exported under setAnnotation:, the same selector as MKAnnotationView's annotation
		/// property setter. It receives the annotation the view is assigned to display.
		/// </summary>
		[global::Foundation.Export ("setAnnotation:")]
		public virtual void SetAnnotation (global::MapKit.MKAnnotation annotation)
		{
		}
	
		/// <summary>
		/// Static, so it is exported as a class method. It is called on the type itself, with no
		/// view instance.
		/// </summary>
		[global::Foundation.Export ("setBackgroundImage:")]
		public static void SetBackgroundImage (UIImage image)
		{
		}
	
		/// <summary>
		/// Class-level selector that takes a UIEdgeInsets struct by value.
		/// </summary>
		[global::Foundation.Export ("setEdgeInsets:")]
		public static void SetEdgeInsets (UIEdgeInsets newEdgeInsets)
		{
		}
	
		/// <summary>
		/// Class-level selector that takes a UIFont. Like the other static setters here, it needs
		/// no view instance.
		/// </summary>
		[global::Foundation.Export ("setFont:")]
		public static void SetFont (UIFont newFont)
		{
		}
	
		/// <summary>
		/// Class-level selector that takes a UIColor, called on SPClusterView itself and not on a
		/// view instance.
		/// </summary>
		[global::Foundation.Export ("setTextColor:")]
		public static void SetTextColor (UIColor newTextColor)
		{
		}


	}
}
