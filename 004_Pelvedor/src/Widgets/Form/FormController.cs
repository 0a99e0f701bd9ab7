/*
 * Builds a data-entry form from the input parameters of an item's web service, and submits the
 * form to that service. ViewDidLoad calls SetupForm, which makes one editor per parameter and
 * stores it in a FormField's data["editText"] slot. SetupForm then stacks the field container and
 * the button container below whatever the scroll view already shows. Send copies every field value
 * into the provider's parameters, re-subscribes the handlers and runs the request. The provider's
 * events then drive the progress bar, the Send button's enabled state, error alerts, field
 * validation marks and the finish step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using ObjCRuntime;
using UIKit;
using CoreGraphics;

using Pelvedor.Controls;
using Pelvedor.Services;
using Pelvedor.Services.IOS;
using Pelvedor.DataModel;
using Pelvedor.Utilities;
using Pelvedor.Widgets.DataList;

using System.Runtime.CompilerServices;

namespace Pelvedor.Widgets.Form
{
	[Widget ("Form", 0, "form")]
	[Preserve(AllMembers=true)]
	class FormController : DLDetailController
	{
		UIProgressView progressBar;
		AMWebservice dataProvider;
		
		#region Constructors and Destructors
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public FormController (IntPtr ptr)
			: base (ptr)
		{
		}
		
		#endregion
		
		#region Clean Up
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal override void CleanUp ()
		{
			// The progress bar exists only once a request has started, and its removal is queued
			// on the UI thread. The handlers are detached before the base cleanup so that the
			// provider stops calling into this controller.
			if (progressBar != null) {
				progressBar
					.DispatchOnUIThread (() => {
						if(progressBar.Superview != null){
							progressBar.RemoveFromSuperview();
						}
					});
			}
			
			DetachEvents ();
			base.CleanUp ();
		}
		#endregion
		
		#region Public properties
		
		internal Pelvedor.DataModel.AMWebservice DataProvider{
			[MethodImplAttribute (MethodImplOptions.NoInlining)]
			get {
				// Null until SetupForm finds a web service for the item.
				return dataProvider;
			}
		}
		
		internal string ThankYouTitle {
			[MethodImplAttribute (MethodImplOptions.NoInlining)]
			get {
				return LocalizedStrings.BT("FormThankYouMessageTitle");
			}
		}
		
		internal string ThankYouMessage {
			[MethodImplAttribute (MethodImplOptions.NoInlining)]
			get {
				// An item-level ThankYouMessage property takes priority over the localized default
				// body.
				return this.GetProperty ("ThankYouMessage", LocalizedStrings.BT("FormThankYouMessageBody"));
			}
		}

		#endregion
		
		#region Setup Controls
				
		[MethodImpl (MethodImplOptions.NoInlining)]
		public FormController ()
		{
		}
		#endregion

		#region Public methods
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void AttachEvents ()
		{
			// Each provider event maps to one handler below. HandleSubmitButtonClicked calls
			// DetachEvents first, so repeated submits never stack duplicate subscriptions.
			dataProvider.Failure += HandleWebServiceFailure;
			dataProvider.Success += HandleWebServiceSuccess;
			dataProvider.Cancelled += HandleWebServiceCancelled;
			dataProvider.PreExecute += HandleWebServicePreExecute;
			dataProvider.InvalidParameters += HandleWebServiceInvalidParameters;
			dataProvider.Progress += HandleWebServiceProgress;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void DetachEvents ()
		{
			// Removing a handler that is not subscribed does nothing, so this is harmless before
			// the first submit and after an earlier detach.
			dataProvider.Failure -= HandleWebServiceFailure;
			dataProvider.Success -= HandleWebServiceSuccess;
			dataProvider.Cancelled -= HandleWebServiceCancelled;
			dataProvider.PreExecute -= HandleWebServicePreExecute;
			dataProvider.InvalidParameters -= HandleWebServiceInvalidParameters;
			dataProvider.Progress -= HandleWebServiceProgress;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServiceFailure (object sender, AMWebserviceOnFailedEventArgs e)
		{			
			try{
				
				// Only the "SendEmail" action may show the exception's own text. Every other
				// action gets the localized text that WidgetTag.FormMessageFailureAction picks for
				// the exception and provider. So does a SendEmail failure that has no exception
				// message.
				var action = dataProvider.GetExtendedProperty ("action");
				
				var message = action != "SendEmail"
					? LocalizedStrings.Instance.GetString(WidgetTag.FormMessageFailureAction(e.Exception, dataProvider))
					: e.Exception != null && e.Exception.Message != null
					? e.Exception.Message
					: LocalizedStrings.Instance.GetString(WidgetTag.FormMessageFailureAction(e.Exception, dataProvider));
				
				UIAlertView alert = new UIAlertView (LocalizedStrings.Instance.GetString("ErrorTitle"), 
				                                     message, 
				                                     null, 
				                                     LocalizedStrings.Instance.GetString("Ok"));
				alert.Show ();
			
				// The internal step disables Send and removes the progress bar. Enabling comes
				// second so that the button ends up usable for a retry. The handlers stay
				// subscribed here, and the next submit re-attaches them anyway.
				HandleWebServicePreExecuteInternal ();
				UpdateSubmitButtonState (true);
				
			}catch(Exception exc){
				Environment.LogError(logger, "HandleWebServiceFailure", exc.Message);
			}		
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServiceSuccess (object sender, AMWebserviceOnSuccessEventArgs e)
		{	
			// Unsubscribing first means later events from this provider no longer reach the form
			// once it has succeeded.
			DetachEvents ();
			
			var value = dataProvider.GetExtendedProperty ("formValue");
			// A formValue holding all three markers marks a change-password form. In that case the
			// user is told, every text field loses focus, the context flag is set, and the app
			// moves to the page tagged ProfilePage instead of the normal finish.
			if(value != "" && value != null 
			   && value.Contains("MakeWebserviceRequest") 
			   && value.Contains("EmailUsername") 
			   && value.Contains("ToolBar_Username")){
				
				UIAlertView alert = new UIAlertView ("", 
				                                     LocalizedStrings.Instance.GetString("ChangePasswordMessage"), 
				                                     null, 
				                                     LocalizedStrings.Instance.GetString("Ok"));
				alert.Show ();

				foreach (FormField item in fields) {
					var editText = item.data ["editText"] as DWTextField;
					if (editText != null) {
						editText.ResignFirstResponder ();
					}
				}
				ApplicationContext.Instance.IsChangePasswordLink = true;
				// FindController searches the application's pages by their "Tag" extended
				// property.
				var controller = new Utilities.Utilities ().FindController("ProfilePage", () => ApplicationContext.Instance.Application.Pages, item => item.GetExtendedProperty("Tag"), null);
				parentWindow.GotoToWidget(controller.GetWidget(), null, ApplicationItem.StagingOptions.StageDirection);

			} else {
				ShowFinishController ();
			}
			// Runs on both branches, so Send is enabled again after the change-password jump as
			// well as after the finish step.
			UpdateSubmitButtonState (true);
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServiceCancelled (object sender, EventArgs e)
		{	
			DetachEvents ();
			HandleWebServicePreExecuteInternal ();
			UpdateSubmitButtonState (true);
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void ClearInput ()
		{
			foreach (FormField item in fields) {

				// Dates reset to the current UTC time, and switches turn off without animation.
				// Other fields are blanked only if they have an editor.
				if(item.DataType == DataType.Date){
					((DWDatePickerView)item.data["editText"]).Date = DateTime.Now.ToUniversalTime();
				}else if(item.DataType == DataType.Bool){
					((DWSwitch)item.data["editText"]).SetState(false, false);
				}else if(item.data.ContainsKey("editText")){
					((DWTextField)item.data["editText"]).Text = "";			
				}
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServicePreExecute (object sender, EventArgs e)
		{	
			// Clears any bar left from an earlier request and disables Send before a fresh bar is
			// made.
			HandleWebServicePreExecuteInternal ();
			progressBar = new UIProgressView (UIProgressViewStyle.Default);
			// SetupForm appends "Fields" and then "Buttons" to ParentSettingsKeys, so the last key
			// normally finds the button container. The bar is placed 2 points above that view's y,
			// full screen width and 10 points high. If no view matches, the bar keeps its default
			// frame.
			var buttonScreen = ControllerViews.FirstOrDefault (x => x.ReferenceKey == Screen.ParentSettingsKeys.Last ());
			if (buttonScreen != null) {
				progressBar.Frame = new CGRect (0, (buttonScreen.Frame.Y - 2), ApplicationContext.Instance.DisplaySettings.ScreenWidth,
				                                10);
			}
			// With ProgressEnabled set to "false" the bar is not added here.
			// HandleWebServiceProgressInternal still adds it on the first progress event.
			if(carParkProgressEnabled){
				buttonContainer.Add (progressBar);
			}			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServiceProgress (object sender, AMWebserviceProgressEventArgs e)
		{			
			try{
			
				// Divides the reported percentage by 100 before it becomes the bar's progress. Any
				// exception is only logged.
				HandleWebServiceProgressInternal (e.Percentage / 100);
				
			}catch(Exception exc){
				Environment.LogError(logger, "HandleWebServiceProgress", exc.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServiceInvalidParameters (object sender, EventArgs e)
		{			
			try{
			
				// Detaching, resetting and re-enabling come first, so the user can correct the
				// form and resend even if marking a field later throws.
				DetachEvents ();
				HandleWebServicePreExecuteInternal ();
				UpdateSubmitButtonState (true);

				// An item-level InvalidParameters text, if not blank, replaces the localized
				// default message.
				var invalidParametersText = GetPropertyMultilingual("InvalidParameters");
				if(string.IsNullOrWhiteSpace(invalidParametersText)){
					invalidParametersText = LocalizedStrings.Instance.GetString("InvalidParameterMessage");
				}

				var parameters = dataProvider.Parameters;
				// Each parameter the provider lists is matched to the field with the same name,
				// and parameters without a field are skipped. Text-like fields are cleared, dates
				// reset to now and switches turned off, and each is marked invalid with the
				// message. Any other data type shows a generic error alert instead, once per such
				// field.
				foreach (var parameter in parameters) {

					string block = parameter.Name;

					var field = fields.Where (x => x.Name == block).FirstOrDefault ();
					if (field == null) {
						continue;
					}
					
					if (field.DataType == DataType.String || field.DataType == DataType.ExtString
					    || field.DataType == DataType.Hidden || field.DataType == DataType.ExtHidden) {
						
						if(field.data.ContainsKey("editText")){
							((DWTextField)field.data["editText"]).Text = "";
							((DWTextField)field.data["editText"]).SetValidation(false, invalidParametersText);
						}
						
					} else if (field.DataType == DataType.Date) {
						((DWDatePickerView)field.data["editText"]).Date = DateTime.Now.ToUniversalTime();
						((DWDatePickerView)field.data["editText"]).SetValidation(false, invalidParametersText);
					} else if (field.DataType == DataType.Bool || field.DataType == DataType.ExtBool) {
						((DWSwitch)field.data["editText"]).SetState(false, false);
						((DWSwitch)field.data["editText"]).SetValidation(false, invalidParametersText);
					} else {
						
						UIAlertView alert = new UIAlertView (LocalizedStrings.Instance.GetString("ErrorTitle"), LocalizedStrings.Instance.GetString("UnhandledFormFieldErrorMessage"), null, LocalizedStrings.Instance.GetString("Ok"));
						alert.Show ();

					}
				}
								
			}catch(Exception exc){
				Environment.LogError(logger, "HandleWebServiceInvalidParameters", exc.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServicePreExecuteInternal ()
		{	
			// The submit button is disabled here before a request; after a failure, a cancel or
			// refused parameters the caller enables it again.
			UpdateSubmitButtonState (false);
			
			// The removal is queued on the UI thread and checks the superview there, so calling
			// this twice, or before the bar was ever added, is harmless.
			if(progressBar != null){
				progressBar.DispatchOnUIThread (() => {
					if (progressBar.Superview != null) {
						progressBar.RemoveFromSuperview ();
					}
				});
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleWebServiceProgressInternal (float percentage)
		{			
			// Requires that PreExecute has already created progressBar. The bar is re-added if it
			// has no superview, and the progress change is animated.
			progressBar
				.DispatchOnUIThread (() => {
					if(progressBar.Superview == null){
						buttonContainer.Add(progressBar);
					}
					progressBar.SetProgress (percentage, true);
				});
		}
		#endregion

		[MethodImpl (MethodImplOptions.NoInlining)]
		void UpdateSubmitButtonState (bool enabled)
		{	
			// The enabled flag is set through DispatchOnUIThread, as is every progress bar change
			// in this controller.
			btnSubmit
				.DispatchOnUIThread (() => btnSubmit.Enabled = enabled);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void ShowFinishController ()
		{
			// The item's ActionCommand chooses how the form finishes. "clearTextFields" keeps the
			// form open and blanks it for another entry; any other value thanks the user and
			// closes.
			if(ApplicationItem.ActionCommand == "clearTextFields"){
				ClearInput ();
			}else{
				FireOnComplete ();
			}
		}

		#region Form

		/// <summary>
		/// Source name passed to Environment.LogError.
		/// </summary>
		static readonly string logger = typeof (FormController).Name;

		/// <summary>
		/// One entry per input parameter, in the provider's order; each entry holds its editor
		/// under "editText".
		/// </summary>
		readonly List<FormField> fields = new List<FormField> ();
		readonly List<ControllerView> controllerViews = new List<ControllerView> ();
		readonly ScreenSettings screen = new ScreenSettings ();
		ControllerView fieldContainer;
		ControllerView buttonContainer;
		DWButton btnSubmit;
		DWButton btnReset;
		/// <summary>
		/// Read from ProgressEnabled in SetupForm. Any value except exactly "false" enables it, and
		/// the default is "true".
		/// </summary>
		bool carParkProgressEnabled;

		/// <summary>
		/// The parts of the form: its fields, then its buttons.
		/// </summary>
		IEnumerable<ControllerView> ControllerViews {
			get { return controllerViews; }
		}

		ScreenSettings Screen {
			get { return screen; }
		}

		/// <summary>
		/// The form shows its item as its detail (the caption and description above the fields).
		/// </summary>
		[global::System.Reflection.Obfuscation (Exclude = true)]
		public static void PreInitializeWidget (ApplicationItem applicationItem)
		{
			// An item that already has a data source keeps it.
			if (applicationItem.DataSource != null)
				return;
			// Description falls back to the item's "Description" entry when the Description
			// property is null.
			var intro = new CMSListContent { Name = applicationItem.Caption, Description = applicationItem.Description ?? applicationItem ["Description"] };
			applicationItem.DataSource = new DLDataContainer (null, applicationItem) { DataObject = new CMSList { intro } };
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// SetupForm measures the scroll view's current subviews, so it runs after the base
			// load.
			SetupForm ();
		}

		/// <summary>
		/// A field for each input parameter of the item's web service (its data provider), under
		/// the detail, then the Send and Clear buttons.
		/// </summary>
		void SetupForm ()
		{
			dataProvider = new DLSettings (ApplicationItem).WebService;
			// Without a web service, no fields, buttons or handlers are made.
			if (dataProvider == null)
				return;
			carParkProgressEnabled = GetProperty ("ProgressEnabled", "true") != "false";

			nfloat width = View.Bounds.Width;
			// Fields start 10 points below the lowest existing subview, or at 10 if there is none.
			// Example: a detail whose bottom is at 120 puts the field container at 130.
			nfloat top = 10;
			foreach (var view in scrollView.Subviews)
				top = (nfloat)Math.Max ((double)top, (double)(view.Frame.Bottom + 10));

			fieldContainer = new ControllerView { ReferenceKey = "Fields" };
			nfloat y = 0;
			foreach (var parameter in dataProvider.InputParameters) {
				var field = new FormField (parameter);
				// Each editor is 36 points high and spaced 46 apart, and hidden fields add no
				// height. With three visible fields, y ends at 138 and the container is 138 high.
				var frame = new CGRect (10, y, width - 20, 36);
				UIControl editor;
				if (field.DataType == DataType.Date) {
					editor = new DWDatePickerView (frame) { Placeholder = parameter.Name };
				} else if (field.DataType == DataType.Bool) {
					editor = new DWSwitch (frame);
				} else {
					// Only the Hidden data type hides its text field, and such fields still send
					// their value on submit.
					var text = new DWTextField (frame) { Placeholder = parameter.Name, Hidden = field.DataType == DataType.Hidden };
					text.IsRequired = parameter.IsRequired;
					text.ParameterBinding = parameter;
					editor = text;
				}
				// Editing again after a refusal enables Send again.
				editor.EditingChanged += (sender, e) => UpdateSubmitButtonState (true);
				editor.ValueChanged += (sender, e) => UpdateSubmitButtonState (true);
				// ClearInput, ValueOf and HandleWebServiceInvalidParameters all read the editor
				// back from this key.
				field.data ["editText"] = editor;
				fields.Add (field);
				fieldContainer.AddSubview (editor);
				if (!editor.Hidden)
					y += 46;
			}
			fieldContainer.Frame = new CGRect (0, top, width, y);

			// Buttons sit 10 points below the fields. Example: a width of 320 gives two buttons
			// 145 wide, Send at x 10 and Clear at x 165, with 10 points at each edge and between
			// them.
			buttonContainer = new ControllerView { ReferenceKey = "Buttons", Frame = new CGRect (0, top + y + 10, width, 44) };
			btnSubmit = new DWButton (new CGRect (10, 0, (width - 30) / 2, 44));
			btnSubmit.SetTitle (GetProperty ("SubmitButtonText", LocalizedStrings.BT ("FormSubmit")), UIControlState.Normal);
			btnSubmit.TouchUpInside += HandleSubmitButtonClicked;
			btnReset = new DWButton (new CGRect (20 + (width - 30) / 2, 0, (width - 30) / 2, 44));
			btnReset.SetTitle (GetProperty ("ResetButtonText", LocalizedStrings.BT ("FormReset")), UIControlState.Normal);
			btnReset.TouchUpInside += (sender, e) => ClearInput ();
			buttonContainer.AddSubview (btnSubmit);
			buttonContainer.AddSubview (btnReset);

			// Registering each key in ParentSettingsKeys is what lets HandleWebServicePreExecute
			// find the button container.
			foreach (var view in new [] { fieldContainer, buttonContainer }) {
				controllerViews.Add (view);
				Screen.ParentSettingsKeys.Add (view.ReferenceKey);
				scrollView.AddSubview (view);
			}
			// The content height reaches 10 points past the buttons so they can be scrolled fully
			// into view.
			scrollView.ContentSize = new CGSize (width, buttonContainer.Frame.Bottom + 10);
		}

		/// <summary>
		/// The fields' values go to the data provider's parameters and it is run; its events tell
		/// the outcome.
		/// </summary>
		void HandleSubmitButtonClicked (object sender, EventArgs e)
		{
			// The third argument is passed as false for every field.
			foreach (var field in fields)
				dataProvider.SetParameterValue (field.Name, ValueOf (field), false);
			// Detaching before attaching keeps exactly one subscription per handler, however many
			// times Send is tapped.
			DetachEvents ();
			AttachEvents ();
			dataProvider.Execute (null);
		}

		/// <summary>
		/// A switch gives its state; any other field (a date picker too) the text it shows.
		/// </summary>
		static object ValueOf (FormField field)
		{
			// Bool fields yield the switch's boolean state. Other fields give their text, with
			// null turned into an empty string.
			if (field.DataType == DataType.Bool)
				return ((DWSwitch)field.data ["editText"]).On;
			return ((DWTextField)field.data ["editText"]).Text ?? "";
		}

		/// <summary>
		/// The form is done: the thank-you message shows and the form closes.
		/// </summary>
		void FireOnComplete ()
		{
			var alert = new UIAlertView (ThankYouTitle, ThankYouMessage, null, LocalizedStrings.Instance.GetString ("Ok"));
			alert.Show ();
			// Pops only when this form is the top of a navigation stack; otherwise only the alert
			// shows.
			if (NavigationController != null && NavigationController.TopViewController == this)
				NavigationController.PopViewController (true);
		}

		#endregion
	}
}
