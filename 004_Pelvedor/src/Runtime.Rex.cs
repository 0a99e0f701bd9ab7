using System;

using CoreAnimation;
using CoreGraphics;
using MediaPlayer;
using UIKit;


using MitaDex;
using Pelvedor.Widgets;
using Pelvedor.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelvedor;


namespace Pelvedor {
	/// <summary>
	/// Platform runtime on top of RuntimeBase; the base class decides when these overrides are
	/// called.
	/// </summary>
	internal class Runtime:RuntimeBase 
	{
		/// <summary>
		/// Tells a screen about what happens to the app, such as going to the background.
		/// </summary>
		internal interface IEffectService
		{
			void SendAction(SendAction action, WidgetBase page);
		}

		/// <summary>
		/// Whether type is the class named className (by its .NET or registered Objective-C name)
		/// or derives from it.
		/// </summary>
		internal static bool IsClassInstalled(string className, Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				if (t.Name == className)
					return true;
				var register = (Foundation.RegisterAttribute)Attribute.GetCustomAttribute(t, typeof(Foundation.RegisterAttribute), false);
				if (register != null && register.Name == className)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the action on the main loop.
		/// </summary>
		internal static void DispatchToMainThread(Action action)
		{
			UtilityMethods.RunOnMainThread(action);
		}

		/// <summary>
		/// Initializes the specified debug.
		/// </summary>
		/// <param name="debug">If set to <c>true</c> debug.</param>
		/// <param name="placeholder">Placeholder.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Initialize (bool debug, Type placeholder)
		{			
		}
		
		/// <summary>
		/// Setups the notification.
		/// </summary>
		/// <param name="app">App.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void SetupNotification(ApplicationInfo app)
		{
		
		}
		
		/// <summary>
		/// Launch starts the xpandroid app.
		/// </summary>
		/// <param name="mainMenu">Main menu.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Launch (ApplicationItem mainMenu)
		{
			// Launch resets first, so a new launch does not start with state left from an earlier
			// application.
			Reset();

			
		}
		
		/// <summary>
		/// Shows the app machine splash.
		/// </summary>
		/// <param name="shouldTimeOut">If set to <c>true</c> should time out.</param>
		/// <param name="continueWith">Continue with.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void ShowPelveDorSplash (bool shouldTimeOut = false, Action continueWith = null)
		{
		}
		
		/// <summary>
		/// Shows the splash.
		/// </summary>
		/// <param name="application">Application.</param>
		/// <param name="shouldTimeout">If set to <c>true</c> should timeout.</param>
		/// <param name="continueWith">Continue with.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void ShowSplash (ApplicationInfo application, bool shouldTimeout = false, Action continueWith = null)
		{
		}
		
		/// <summary>
		/// Initializes the image cache.
		/// </summary>
		/// <param name="drawingNumber">Drawing number.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override void InitImageCache (string drawingNumber)
		{
		}
		
		/// <summary>
		/// Reads the config.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void ReadConfig ()
		{			
		}
		
		/// <summary>
		/// Handles the cancel.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void HandleCancel()
		{
		}
		
		/// <summary>
		/// Shows a progress value with a message in the status bar.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override void ShowStatusBarProgressMessage (int percentage, string message)
		{
		}
		
		/// <summary>
		/// Rests the application.
		/// </summary>
		/// <param name="reason">A optional rest reason.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Reset(string reason = null)
		{			
		}
		
		/// <summary>
		/// Handlers for launch outcomes; each failure and deletion handler has a matching alert
		/// callback below.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ApplicationLaunchedHandler(ApplicationInfo obj)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void InvalidDrawingNumberHandler(string obj)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ApplicationDeletedHandler(string obj)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ApplicationUpdateFailedHandler(ApplicationInfo obj)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ApplicationLaunchFailedHandler(ApplicationInfo obj)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnApplicationLaunched()
		{
		}
		
		/// <summary>
		/// idx is the index of the alert button the user tapped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnInvalidDrawingNumberAlertClicked(int idx)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnApplicationDeletedAlertClicked(int idx)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnApplicationUpdateFailedAlertClicked(int idx)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnApplicationLaunchFailedAlertClicked(int idx)
		{
		}
	}
}
