using System;
using UIKit;

namespace Pelvedor
{
	internal static class UIManager
	{
		/// <summary>
		/// Shared by every method of this static class, so all screen operations act on a single
		/// navigation state.
		/// </summary>
		static BaseUIManager<UIViewController> ui;
		static UIView rootView;
		/// <summary>
		/// Values are typed as object so the cache can hold web views of any type, keyed by string.
		/// </summary>
		static System.Collections.Generic.Dictionary<string, object>	WebViewCache;
		/// <summary>
		/// An AutoResetEvent lets only one waiting thread through per Set and then resets itself.
		/// </summary>
		static System.Threading.AutoResetEvent navigateToGuard;
		
		#region some utils and debugging methodes

		static void RegisterViewController(ApplicationItem applicationItem, UIViewController viewcontroller)
		{
		}

		internal static void RequestKill (ApplicationItem applicationItem, bool includeChildren, System.Collections.Generic.List<UIViewController> killList)
		{
			
		}

		internal static void CleanupViewController(UIViewController reference)
		{
			
		}
		
		internal static void KillViewController(UIViewController reference)
		{


			
		}

		/// <summary>
		/// Unwiring events and disposing both is the default when no dispose method is given.
		/// </summary>
		public static void KillSubviews(UIView[] collection, bool includeChildren, ViewDisposeMethode disposeMethode = ViewDisposeMethode.UnwireAndDispose)
		{

			

		}
		
		static void KillGestureRecognizer(UIView view)
		{
			// UIKit reports null rather than an empty array when a view has no gesture
			// recognizers, so the loop needs this guard.
			if (view.GestureRecognizers != null) {
				foreach (var gr in view.GestureRecognizers) {
					view.RemoveGestureRecognizer (gr);
				}
			}
		}
		
		public static void Kill(ApplicationItem[] items, bool recursive = true)
		{

			
		}

		public static void InvokeWithoutThreadValidation(System.Action action)
		{

		}
		
		public static void KillChildren(ApplicationItem item)
		{

		}
		
		public static void KillVisualRoot()
		{

		}
		
		#endregion some utils and debugging methodes
		
		#region push and pop
		
		internal static void PushViewControllerDW(UIViewController c, ApplicationItem child, bool animated, ITransition transition = null)
		{
			
		}
		
		internal static void PushViewControllerDW(UIViewController c, UIViewController controller, bool animated, ITransition transition = null, ApplicationItem appItem = null)
		{
			
		}

		internal static void PresentViewControllerDW(this UIViewController c, UIViewController item, bool animated, bool buttonLeft, EventHandler onClose = null)
		{
			
		}

		internal static void PresentViewControllerDW(this UIViewController c, UIViewController item, bool animated, EventHandler onClose = null)
		{
			
		}


		
		static void PopAndPush(ApplicationItem item)
		{
			
			
			
		}
		
		static void FindAll(ApplicationItem start, Func<ApplicationItem, bool> finder, System.Collections.Generic.List<ApplicationItem> results, int depth)
		{
			
		}
		
		static void GetReferenceByServerId (Guid id, Guid sid, System.Collections.Generic.List<UIViewController> found)
		{
			
		}

		static void RefreshItemInternal(ApplicationItem item, PropertyBag updates = null)
		{
	
			
		}

		internal static void Pop(ISupportsApplicationItem child = null, bool animated=true)
		{
			
			
			
		}

		internal static void Pop(ApplicationItem child = null)
		{
			
		}

		static void ClosePresenters()
		{
			
		}

		static void CloseYoutubePlayer()
		{
			 

		}

		static void DisposeOldController(UIViewController vc)
		{
			
			
		}

		/// <summary>
		/// Keeps a list of controllers and the last one placed, for rebuilding a navigation path.
		/// </summary>
		class Placer
		{
			
			System.Collections.Generic.List<UIViewController> naviStack = new System.Collections.Generic.List<UIViewController>();
			
			/// <summary>
			/// Returns the live list, not a copy, so changes made by callers change this Placer's
			/// state.
			/// </summary>
			public System.Collections.Generic.List<UIViewController> Stack
			{
				get
				{
					return naviStack;
				}
			}

			/// <summary>
			/// A public field with no setter logic; anything can overwrite it at any time.
			/// </summary>
			public UIViewController LastItem;
			
			public void NavigateStack(UIViewController vc)
			{
				
			}

			public void NavigateStack(System.Collections.Generic.List<ApplicationItem> applicationItems)
			{
				
			}
		}
		
		#endregion
		
		internal static void ReplaceViewControllers(ApplicationItem[] items)
		{
			
		}

		internal static UIView LastButtonClicked
		{
			set
			{
				
			}
		}
		
		/// <summary>
		/// Wraps an action so callers invoke it through Execute instead of calling the raw
		/// delegate.
		/// </summary>
		internal class SafeAction
		{
			System.Action action;

			public System.Action Wrapped
			{
				private set;
				get;
			}
			
			public SafeAction(System.Action action)
			{
				// Wrapped is bound to this instance's Execute, which reads the action field only
				// when called. Assigning the field after this line is therefore fine, as long as
				// Wrapped is not invoked from inside the constructor.
				Wrapped = Execute;
				this.action = action;
			}
			
			public void Execute()
			{
				
			}
		}
		
		
		
		internal static void NavigateToDesignWidget(Guid fromItem, bool doTransition = false)
		{
			
		}
		
		internal static void Refresh(ApplicationItem item)
		{
			
			
			
		}
		
		/// <summary>
		/// UnwireAndDispose covers both steps; the other two values each do only one of them.
		/// </summary>
		public enum ViewDisposeMethode
		{
			UnwireEvents, Dispose, UnwireAndDispose
		}
		
		internal static void HideDetailView()
		{
			
			
			
		}
		
		internal static void ShowDetailView(Guid applicationItemId)
		{
			
			
			
		}
		
		static void InternalHideDetailView()
		{
			
		}
		
		static void InternalShowDetailView(Guid applicationItemId)
		{
			
			
			
		}
		
		static void InternalShowDetailTransitionInDesignWidget(int transition)
		{
			
			
			
		}
		
		internal static void ShowDetailTransitionInDesignWidget(int transition)
		{
			
			
			
		}
		
		internal static void NavigateTo(string destination)
		{
			
		}


		/// <summary>
		/// Always reports false as written.
		/// </summary>
		static bool CanRefresh
		{
			get
			{
				
				// Any caller that checks this flag before refreshing will never refresh while it
				// stays false.
				return false;
			}
		}
		
		internal static void NavigateTo(Guid destination, bool force=true, bool forceAndRebuild=false)
		{
			
		}

		internal static Guid LastDestinationOfNavigation
		{
			set
			{
				
			}
		}
		
		internal static void NavigateTo(Guid start, Guid destination, bool force = false, bool forceAndRebuild = false)
		{
			
		}
		
		static void PerformNavigationInternal(System.Collections.Generic.List<ApplicationItem> padToPop, 
		                                      System.Collections.Generic.List<ApplicationItem> padToPush, 
		                                      ApplicationItem start, ApplicationItem destination)
		{
			

		}
		
		public static void Refresh(PropertyBag updates = null)
		{
			
			
			
		}
		
		internal static void UpdateReference(ApplicationItem oldItem, ApplicationItem newItem)
		{
			
		}
		
		/// <summary>
		/// Kept for callers that still pass ids; new code should pass the items themselves.
		/// </summary>
		[Obsolete("Use: UpdateReference(ApplicationItem oldItem, ApplicationItem newItem)")]
		internal static void UpdateReference(Guid idOld, Guid idNew)
		{
			
		}
		
		internal static void ForceClose()
		{

			
		}
		
		static void PerformOSLogic()
		{

		}
		
		static void PopChild(ApplicationItem child, bool animated)
		{
			
			
			
		}


		static void RefreshInternal(PropertyBag updates=null)
		{
			
		}
		
		static void RefreshChild(ApplicationItem child)
		{
			
		}
		
		static void ExecuteInternal(Action action, object context)
		{


		}
		
		static void PerformNavigation(System.Collections.Generic.List<ApplicationItem> padToPop, 
		                              System.Collections.Generic.List<ApplicationItem> padToPush, 
		                              ApplicationItem start, ApplicationItem end)
		{
			
		}

		#region webview handling
		
		static void ShutdownWebView(object webview)
		{
			
		}
		
		internal static void KillWebView(object webview)
		{
		
		}
		
		internal static void ClearWebViewCache()
		{
			
		}

		internal static void ParkWebView(WidgetBase controller, object webview)
		{
			
		}
		
		#endregion webview handling
		
		#region threading helpers

		internal static void Execute(Action action)
		{

		}

		internal static void Execute(Action action, object context)
		{
		}

		internal static void ExecuteAsync(Action action)
		{
			

		}
		
		#endregion threading helpers

	}
}
