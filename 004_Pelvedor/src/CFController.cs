/*
 * A contact-form widget. ViewDidLoad builds up to seven labelled inputs from the item's settings
 * and stacks them in a scroll view above a submit button. A submit with at least one filled field
 * saves the form, mails the values as a plain-text table to the item's EmailAddress and clears the
 * controls. A BootLoader worker separately fetches the form's input parameters. Every worker
 * callback stores its sender and result on the worker and then runs HandleBootStep on the main
 * thread. Step 0 goes to SubmissionCompleted, which maps control values onto seven parameters and
 * queues one native submit per Submit transformation. The later steps either mail the result or
 * clear the saved form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.DataModel;

namespace Pelvedor
{
	[Preserve(AllMembers = true), WidgetAttribute("ContactForm"), PelvedorID("875ABE5B-BCF1-4E8C-AD4D-232C5B27D6F0", "Contact Form widget")]
	class CFController : WidgetBase
	{
		/// <summary>
		/// The kind of input a slot gets. BuildForm parses it from the item's ColumnType{n}.
		/// </summary>
		internal enum CFControlType
		{
			TextField, TextArea,
			PhotoPicker
		}

		[ObfuscationAttribute(Exclude = true)]
		internal enum CFFieldIndex
		{
			One = 1, Two, Three, Four, Five, Six, Seven
		}

		/// <summary>
		/// The gap between stacked fields and before a label. ViewDidLoad sets it to 5 before
		/// anything is laid out.
		/// </summary>
		private float Padding;

		private DWLinearLayout linContent;

		/// <summary>
		/// There are seven slots, indexed 0 to 6 for fields One to Seven. A slot stays null when
		/// its field has no label, and every loop over the slots must allow for that.
		/// </summary>
		private IInputControl[] controls;
		private DWLabel[] labels;

		private const string ColumnLabel = "ColumnLabel{0}";
		private const string ColumnValue = "ColumnValue{0}";
		private const string RecipientColumn = "recipient";

		private BootLoader worker;

		public CFController()
		{
		}

		public CFController(nint ptr) : base(ptr)
		{
		}

		/// <summary>
		/// Reads the item's ColumnValue{n}, the same key SaveValue writes, and CreateControl uses
		/// the result as the field's label text. A null result hides the field. In script mode a
		/// null becomes an empty string, so the field is still shown with a blank label.
		/// </summary>
		internal string this[CFFieldIndex fieldIndex]
		{
			get
			{
				string label = null; // Try to get label addressing convention of CFFields
				// Every declared field (1 to 7) passes this check. Only an out-of-range cast value
				// skips the lookup and gets null, or an empty string in script mode.
				if((int)fieldIndex < 8)
					label = (string)CustomInformation[string.Format(ColumnValue, (int)fieldIndex)];
				return label == null && Script ? string.Empty : label;
			}
		}

		/// <summary>
		/// Queues the call that fetches the item's input parameters. Success goes to
		/// CompletedResultHandler and both failure callbacks go to UnBootException. Queuing does
		/// not start the worker.
		/// </summary>
		private void CreateWorker()
		{
			worker = new BootLoader();
			worker.Add(() => AppdefinitionContext.getWSInputParametersByResourceId(
				null,
				CompletedResultHandler,
				UnBootException,
				UnBootException,
				ApplicationItem.ResourceId)
			);
		}

		protected override void ViewDidStart()
		{
			// Text fields can be edited only outside script mode. ClearForm calls this again after
			// disposing the controls, so the state is reapplied.
			View.Subviews.DWForEachView<UITextField>(currentEdit => {
				currentEdit.Enabled = !Script;
				currentEdit.TextColor = ThemeStore.ColorSchemeProvider.GetColorScheme("LabelColor").PrimaryColor;
			});
		}

		private void SaveValue(CFFieldIndex fieldIndex, object value)
		{
			// Writes to the same key the indexer reads, so a saved value becomes that field's
			// label when the form is next built.
			CustomInformation[string.Format(ColumnValue, (int)fieldIndex)] = value;
		}

		internal ReadOnlyCollection<WSInputParameter> InputParameters
		{
			get { return fieldParameters; }
		}

		ReadOnlyCollection<WSInputParameter> fieldParameters;

		/// <summary>
		/// The header is ColumnLabel{n} when set; otherwise it is the literal key, e.g.
		/// "ColumnValue3" for column 3. The new column is always last, which is why SendResult
		/// writes to Columns.Count - 1. Two slots with the same header make Columns.Add throw, and
		/// the catch in SendResult then ends the loop.
		/// </summary>
		private void CreateColumnPair(int column, DataTable dtResult)
		{
			string header = (string)CustomInformation[string.Format(ColumnLabel, column)];

			if(header != null)
				dtResult.Columns.Add(header);
			else
				dtResult.Columns.Add(string.Format(ColumnValue, column));
		}

		internal string SubmitButtonText
		{
			get { return (string)ApplicationItem.CustomInformation["SendButtonText"]; }
		}

		internal string HeaderText
		{
			get { return (string)ApplicationItem.CustomInformation["HeaderText"]; }
		}

		internal string RecipientEmailAddress
		{
			get { return (string)ApplicationItem.CustomInformation["EmailAddress"]; }
		}

		private void SendResult()
		{
			// Without an address nothing is built or sent.
			if(RecipientEmailAddress == null) { Log.Debug("CF not sending. No address set"); return; }

			DataTable dtResults = new PelvedorDataSet().ResultTable;

			DataRow newRow = dtResults.NewRow();
		    try
		    {
                // Walks the seven slots in order; each slot with a control adds its column and
                // fills it, and a slot without one is passed over.
                for (int i = 0; i < 7; ++i)
                {
                    if (controls[i] == null)
                        continue;
                    // Slot i maps to field i + 1, so slot 0 is One and slot 6 is Seven.
                    CFFieldIndex currentField = (CFFieldIndex) Convert.ToInt32(Enum.Parse(typeof (CFFieldIndex), (i + 1).ToString()));
                    object currentValue = controls[i].Value;
                    switch (currentField)
                    {
                        case CFFieldIndex.One:
                            CreateColumnPair(1, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                        case CFFieldIndex.Two:
                            CreateColumnPair(2, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                        case CFFieldIndex.Three:
                            CreateColumnPair(3, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                        case CFFieldIndex.Four:
                            CreateColumnPair(4, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                        case CFFieldIndex.Five:
                            CreateColumnPair(5, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                        case CFFieldIndex.Six:
                            CreateColumnPair(6, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                        case CFFieldIndex.Seven:
                            CreateColumnPair(7, dtResults);
                            newRow[dtResults.Columns.Count - 1] = currentValue;
                            break;
                    }
                }
            }
            catch(Exception exc)
            {
            }
            // The row is added even if the loop stopped early, so the mail carries whatever
            // columns were filled before that point.
            dtResults.Rows.Add(newRow);

			// The subject is the item's name followed by " contact form". The body is the one-row
			// table rendered as plain text by PelvedorXSLT.
			new SimpleMailer(RecipientEmailAddress, ApplicationItem.Name + " contact form", PelvedorXSLT.FormatDataTableToPlainText(dtResults), BootLoader.Timeout).Send();
		}

		private void SaveForm()
		{
			controls.SaveAll();
		}

		private void ClearSavedForm()
		{
			controls.CleanSavedData();
		}

		private void ClearForm()
		{
			// Null slots are skipped.
			controls.ForEach(c => c?.Dispose());
			ViewDidStart();
		}

		private void CreateControl(int controlPairIndex, CFFieldIndex fieldDefinition, CFControlType controlType)
		{
			// A null label leaves the slot null and adds nothing to the layout.
			string label = this[fieldDefinition];

			// Only show field when label is determined
			if(label != null)
			{
				// Padding goes only between fields, never above the first one.
				if(controlPairIndex > 0)
					linContent.DWAppend(Padding);

                    DWLinearLayout linWrapper = new DWLinearLayout(DWLayoutRule.Horizontal);

                    // Text fields and text areas share one control type; the flag selects
                    // multi-line. Every other kind gets a photo picker.
                    if (controlType == CFControlType.TextField || controlType == CFControlType.TextArea)
                        controls[controlPairIndex] = new DWEmbeddedTextedit(this, ApplicationItem.ResourceId, fieldDefinition, string.Empty, controlType == CFControlType.TextArea, Script);
                    else
                        controls[controlPairIndex] = new DWPhotoPicker(this, ApplicationItem.ResourceId, fieldDefinition, string.Empty, Script);
                        
                    // Make a label
                    CreateLabel(out labels[controlPairIndex], label);
                        
                    linWrapper.DWAppend(labels[controlPairIndex], Padding);
                        
                    linWrapper.DWAppend((UIView)controls[controlPairIndex]);

                    linContent.DWAppend(linWrapper);
                    // The control fills the row's remaining width. The second layout value is 25
                    // for a text field and 8 for a text area or photo picker.
                    linWrapper.AddLayoutSubview(
                        (UIView)controls[controlPairIndex],
                        new DWLayoutParam(DWLayoutRule.FullFill, controlType == CFControlType.TextField ? 25.0f : 8.0f)
                    );
                    linContent.AddLayoutSubview(linWrapper, new DWLayoutParam(DWLayoutRule.FullFill));

                    // Each text area adds one more tap recognizer to linContent. With
                    // CancelsTouchesInView set, a recognised tap is not passed on to the touched
                    // view.
                    if (controlType == CFControlType.TextArea)
                    {
                        UITapGestureRecognizer recognizer = new UITapGestureRecognizer() { CancelsTouchesInView = true };
                        recognizer.AddTarget(() => HandleTextFieldDidStartEditing(linWrapper));
                        linContent.AddGestureRecognizer(recognizer);
                    }
			}
		}

		private void HandleTextFieldDidStartEditing(DWLinearLayout linWrapper)
		{
		}

		/// <summary>
		/// Word wrap lets long labels take several lines. The text colour comes from the theme's
		/// LabelColor scheme, the same one ViewDidStart uses for text fields.
		/// </summary>
		private void CreateLabel(out DWLabel label, string labelText)
		{
			label = new DWLabel();
			label.Font = DWStyle.WTFont;
			label.LineBreakMode = UILineBreakMode.WordWrap;
			label.BackgroundColor = UIColor.Clear;
			label.TextColor = ThemeStore.ColorSchemeProvider.GetColorScheme("LabelColor").PrimaryColor;
			label.UserInteractionEnabled = true;

			label.Text = labelText;
		}

		public override void ViewDidLoad()
		{
			// Gives the event a subscriber.
			ViewDidLoadEvent += delegate { };

            base.ViewDidLoad();

			// Script mode drops this item's kept forms before anything is built.
			if(Script)
				ClearPrior();

            Padding = 5.0f;

			CreateWorker();

			// Generate native controls
			controls = new IInputControl[7];
			labels = new DWLabel[7];
			
			linContent = new DWLinearLayout(
                DWLayoutRule.Vertical,
			    Padding
			);

            UIScrollView ScrollView;
		    try
		    {
                // Reuses MainView when it is already a scroll view. If it is not, or reading it
                // throws, a new scroll view is made at the view's bounds.
                ScrollView = MainView as UIScrollView ?? new UIScrollView(View.Bounds);
            }
            catch
		    {
                ScrollView = new UIScrollView(View.Bounds);
            }
            ScrollView.AddSubview(linContent);
            // A first size only. It is replaced by linContent's size once the form and button are
            // laid out.
            ScrollView.ContentSize = View.Bounds.Size;

			ContentView = ScrollView;

			UIButton btnSubmit = new DWButton(DWStyle.LargeActionButtonStyle);
			btnSubmit.SetTitle(ApplicationItem.CustomInformation["SendButtonText"] as string, UIControlState.Normal);
			btnSubmit.UserInteractionEnabled = true;

			btnSubmit.TouchUpInside += delegate
			{
                // The submit goes ahead only when at least one slot has a non-null value whose
                // text is not empty; otherwise a 20-unit toast asks the user to fill in fields.
                if (controls.All(
                    c =>
                        c == null || c.Value == null ||
                        string.IsNullOrEmpty(c.Value.ToString())))
                {
                    Toast.Show(
                        ViewController,
                        NSBundle.MainBundle.LocalizedString(
                            "ContactForm_NoFieldsFilledIn",
                            "Please first fill in some fields."),
                        20);
                }
                else
                {
			    	// With nothing pending for this item in the offline pool, "enabled" is set to
			    	// true. Otherwise it is cleared and an uploader starts sending the pending
			    	// forms.
			    	if(Pelvedor.New.CMSOfflinePool.Instance.UnSubmittedItemsForItem(ApplicationItem.ResourceId).Length == 0) {
						ApplicationItem.CustomInformation["enabled"] = true;
					} else {
						ApplicationItem.CustomInformation["enabled"] = null;
						new Pelvedor.New.CMSOfflinePool.FormUploader(ApplicationItem.ResourceId).StartUploading();
					}
					// The order matters. SendResult reads each control's Value, and ClearForm
					// disposes the controls, so saving and sending must both come before clearing.
					SaveForm();
					SendResult();
					ClearForm();
			        Toast.Show(
			            ViewController,
			            NSBundle.MainBundle.LocalizedString(
			                "ContactForm_SendMessageSuccess",
			                "Contact form submitted successfully."),
			            20);
			    }
            };

			// Form builder
			BuildForm();

			new UIView(
				new CGRect(0, View.Frame.Height - Padding, View.Frame.Width, 100)
			).AddTo(linContent, btnSubmit);

			// Centres the button horizontally. For example, a 320-wide content area and a 200-wide
			// button give x = (320 - 200) / 2 = 60.
			btnSubmit.Layout(view => new CGRect((linContent.Bounds.Width - btnSubmit.Bounds.Width) / 2.0f, 0, btnSubmit.Bounds.Width, btnSubmit.Bounds.Height))
			    .AnchorTo(linContent, DWAnchor.BottomLeft, -View.Frame.Width);

			ScrollView.ContentSize = linContent.Bounds.Size;

			// A refresh keeps what has been typed so far.
			OnRefreshButtonClicked += delegate { SaveForm(); };

            if(Script)
			    controls.ForEach(c => c.Dispose());
		}
		
		private void SubmissionCompleted(object sender, CompletedEventArgs e)
		{
			// When HandleError reports an error, nothing is queued and the worker is not started.
			if(HandleError(e))
			{
				return;
			}

            var result = e.Results;

            // Only the WSInputParameter entries are kept. Exactly seven are required, one per
            // slot, so indexing them by slot below stays in range.
            var wsInputParameters = (
		        from object res in result
		        where res is WSInputParameter
		        select (WSInputParameter) res
		    ).ToList();

		    if (wsInputParameters.Count != 7)
		        throw new Exception("ContactForm Reader returned a wrongly formatted result");


            #region Create an InputParam for every control type
            // A separate parameter that carries the recipient address under Id "5".
            var emailAddressParam = new WSInputParameter
                           {
                               ComponentId = CustomInformation["EmailAddress"] as string,
                               Id = "5"
                           };
            var controlParams = new WSInputParameter[7];
		    var secondRound = new List<WSInputParameter>();

            // Each slot first gets a copy of its parameter's ComponentId and Id. A null slot fails
            // both type checks, so its parameter keeps no Value.
            for (int i = 0; i < controls.Length; ++i)
            {
                var currentParam = wsInputParameters[i];
                var currentControl = controls[i];
                
                controlParams[i] = new WSInputParameter
                {
                    ComponentId = currentParam.ComponentId,
                    Id = currentParam.Id
                };


                if (currentControl is DWPhotoPicker)
                {
                    var currentImage = (UIImage) currentControl.Value;
                    // An empty picker is sent as a 1x1 transparent image, so a photo field always
                    // has image data.
                    if(currentImage == null) // CF doesn't accept empty images
                    {
                        // Create an emptyImage
                        var bitmap = new Bitmap(1, 1);
                        Graphics g = Graphics.FromImage(bitmap);
                        g.FillRectangle(Brushes.Transparent, new Rectangle(0, 0, 1, 1));
                        g.Dispose();

                        currentImage = bitmap.ToUIImage();
                    }

                    // The photo goes as JPEG bytes into a second list and is placed after the
                    // address parameter below. Its own slot in controlParams has no Value until
                    // then.
                    var imageData = currentImage.AsJPEG().ToByteArray();

                    secondRound.Add(new WSInputParameter {
                        ComponentId = currentParam.ComponentId,
                        Id = currentParam.Id,
                        Value = imageData
                    });
                }
                else if (currentControl is IInputControl)
                { 
                    controlParams[i].Value = currentControl.Value;
                } 
            } 
            #endregion

		    emailAddressParam.Value = RecipientEmailAddress;
		    // Slot 0 is replaced by the address parameter, so the first slot's own entry is not in
		    // the submitted array.
		    controlParams[0] = emailAddressParam;
            // Each photo parameter goes to index Id - 2; for example, Id "4" lands at index 2. An
            // Id that is not numeric makes Convert.ToInt32 throw.
            foreach (var p in secondRound)
		        controlParams[Convert.ToInt32(p.Id) - 2] = p;

			var xsltArray = AppdefinitionContext.getXSLTArrayByResourceIdAndResourceTypeIdAndXSLTType((int)result[6], base.ApplicationItem.ResourceId, 16, "Submit", ResourceTypeXslt).Select<object, XSLTItem>((object x) => (XSLTItem)x).ToArray<XSLTItem>();
			
			var invokables = new List<BootLoader.Action<object>>();

			// One submit is queued per transformation item. The loop index is copied so that each
			// closure reports its own position, not the loop's final value.
			for (int i = 0; i < xsltArray.Length; ++i)
			{
				XSLTItem item = xsltArray[i];
				int index = i;

				// SubmitCompleted passes that position on as boot step index + 2, so every submit
				// result takes the later-step branch of HandleBootStep.
				invokables.Add(() => AppdefinitionContext.doNativeEncodedSubmit(null,
					(object captured, CompletedEventArgs args) => SubmitCompleted(index, captured, args),
					UnBootException, progress => new System.Diagnostics.Stopwatch(), 
					item.getValue<int>("id"),
					controlParams,
					Configuration.language,
					6, 
					null,
					"Submit",
					BootLoader.Timeout)
				);
			}
			worker.Add(invokables.ToArray());
			BootLoader worker2 = worker;

			// Script mode mails the result when the worker finishes; otherwise a pageview of "/"
			// is tracked. These handlers are added each time this method runs.
			if(Script)
				worker2.UnBoot += (sender1, e1) => SendResult();
			else
				worker2.UnBoot += delegate { DoTrackPageview("/"); };
			worker2.Retry += delegate { HandleSubmissionError(NSBundle.MainBundle.LocalizedString("Error_UnknownError", "Unknown error")); };
			worker2.Start();
		}

		private void HandleSubmissionStarted()
		{
			#pragma warning disable 0168
		    // The progress display and counter increment are attempted together; any failure is
		    // only logged as a warning.
		    try
            { base.LayoutManager.ShowIndefiniteProgress(View); ++base.RequestCounter; }
		    catch(Exception exz)
            { Log.Warning("No layoutmanager / requestcounter available " + exz); }
		    #pragma warning restore 0168
        }
		
		private void HandleSubmissionError(string message)
		{
			// Each error lowers RequestCounter twice: once here and once when the shown text's
			// handler runs. For example, a counter of 2 drops to 1 here and to 0 in the handler,
			// which then shows the item's state.
			--base.RequestCounter;

			Log.Debug("<DWEUROW> Setting submit-button enabled");
			Log.Warning("HandleSubmissionError middenin contact form");

			// Buttons are re-enabled on the main thread so the user can submit again.
			BInvokeOnMainThread(delegate {
				base.View.Subviews.DWForEachView<UIButton>(button => button.Enabled = true);
			});

			base.LayoutManager.ShowText(base.View, Toast.ErrorMessageForException(new ApplicationItem.VariousException(message)), new EventHandler((object innerSender, EventArgs e) =>
			{
				if(--RequestCounter == 0)
					base.ShowState(this.AppItemState);
			}), false);
		}

		private void HandleBootStep(int index)
		{
			// Step 0 gets a null sender and step 1 gets the stored sender. Both use the result
			// last stored on the worker.
			if(index < 2)
				SubmissionCompleted(index == 1 ? worker.lastTag : null, (CompletedEventArgs)worker.lastResult);
			else
			{
				// The two checks test the same flag, so exactly one runs: mail the result when
				// "savecform" is set, clear the saved form when it is not.
				if(ApplicationItem.CustomInformation.GetBool("savecform"))
					SendResult();

				if(!ApplicationItem.CustomInformation.GetBool("savecform"))
					ClearSavedForm();
			}
		}

		/// <summary>
		/// The resource type of the form's transformations.
		/// </summary>
		private const string ResourceTypeXslt = "ContactForm";

		/// <summary>
		/// A form in script mode starts empty: the forms kept of the item are dropped.
		/// </summary>
		private void ClearPrior()
		{
			Pelvedor.New.CMSOfflinePool.Instance.Clear(ApplicationItem.ResourceId);
		}

		/// <summary>
		/// Creates the seven field slots; a slot's kind is the item's ColumnType{n}: TextArea,
		/// PhotoPicker, or a text field when it names none.
		/// </summary>
		private void BuildForm()
		{
			for (int i = 0; i < 7; ++i)
			{
				CFFieldIndex field = (CFFieldIndex)(i + 1);
				CFControlType type;
				// Case is ignored, and a missing or unknown name gives a text field. Enum.TryParse
				// also accepts numbers, so "1" gives TextArea and "2" gives PhotoPicker.
				if (!Enum.TryParse(CustomInformation[string.Format("ColumnType{0}", i + 1)] as string, true, out type))
					type = CFControlType.TextField;
				CreateControl(i, field, type);
			}
		}

		/// <summary>
		/// The form's input parameters have come: they are kept, and the submit follows.
		/// </summary>
		private void CompletedResultHandler(object sender, CompletedEventArgs e)
		{
			// A null result keeps the earlier parameters.
			if (e.Results != null)
				fieldParameters = new ReadOnlyCollection<WSInputParameter>(e.Results.OfType<WSInputParameter>().ToList());
			// HandleBootStep reads these values later on the main thread, so they must be stored
			// before the call is scheduled.
			worker.lastTag = sender;
			worker.lastResult = e;
			BInvokeOnMainThread(() => HandleBootStep(0));
		}

		/// <summary>
		/// A submit of the form has come back; the steps after it follow.
		/// </summary>
		private void SubmitCompleted(int index, object sender, CompletedEventArgs e)
		{
			worker.lastTag = sender;
			worker.lastResult = e;
			BInvokeOnMainThread(() => HandleBootStep(index + 2));
		}

		/// <summary>
		/// A call of the form failed: the user is told.
		/// </summary>
		private void UnBootException(Exception error)
		{
			// Only the exception's message reaches the user, through HandleSubmissionError on the
			// main thread.
			BInvokeOnMainThread(() => HandleSubmissionError(error.Message));
		}
	}
}
