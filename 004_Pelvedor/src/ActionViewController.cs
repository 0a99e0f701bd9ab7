/*
 * Shows all of the app's actions as table rows and works with the DWSlideViewController held in
 * slider. Selecting a row slides the slider's content back across, then runs the row's action half
 * a second later. Visible turns the slider's pan gesture on or off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CoreGraphics;
using Foundation;
using UIKit;
using MediaPlayer;

using MapKit;
using CoreLocation;

namespace Pelvedor
{
	class ActionViewController : TemplateBaseList<AMAction>,IAMActionDisplayer
	{	
		/// <summary>
		/// Set by whoever owns the slide controller; cleared once a selected action runs, after
		/// which Visible and the slide step do nothing until it is set again.
		/// </summary>
		public DWSlideViewController slider;
		PulseTimer timer;

		public ActionViewController()
		{

		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
		}

		public bool Visible {
			set {
				if(slider!=null)
				slider.CanOpen= value;
			}
		}

		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();

			ExtendedClassName = nameof(ActionViewController);            
		}

		internal override void BindData ()
		{
			// Every action the app defines becomes a row, in the dictionary's order.
			DataSource = ApplicationInfo.Current.Actions.Values.ToList ();
			TableView.ScrollsToTop = true;
		}

		public void SetActiveActions (IEnumerable<AMAction> actions)
		{

		}

		protected override void BindCellData (LayoutTemplate template, AMAction obj)
		{
			// A row whose template fails to bind is left unbound instead of breaking the table.
			try {
				template.DataBind (obj);
			} catch {
			}
		}

		internal override void DidSelectRow (AMAction item, NSIndexPath indexPath)
		{
			base.DidSelectRow (item, indexPath);

			// Slides the content view to its own width, which SlideToPosition turns into the full
			// width; the timer then waits 0.5 s so the action runs after the slide.
			UIView.Animate (0.5, () => {
				if(timer!= null) {
					timer.Cancel();
				}
				if(slider != null) {
					slider.SlideToPosition(slider.Content.View, slider.Content.View.Frame.Width,0.5, true);                
				}

				NSTimer.CreateScheduledTimer(0.5, (t) =>{
		                               item.Execute();

		                               slider = null;
		                               
				});
			});                        

		}

		internal override void CleanUp ()
		{
			base.CleanUp ();
		}
	}
}
