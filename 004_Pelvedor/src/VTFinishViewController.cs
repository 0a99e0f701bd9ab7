/*
 * Closing screen of a survey, showing one centred, outlined, translated button that runs Finish.
 * Finish first pops or dismisses this controller. If the item's passed argument is itself an
 * ApplicationItem, Finish then asks that item's renderer to open it. PreInitializeWidget registers
 * the class as an item's controller.
 */
using System;
using CoreGraphics;

using Foundation;
using UIKit;

using Pelvedor.New;

namespace Pelvedor
{
    [Preserve(AllMembers=true)]
	class VTFinishViewController : WidgetBase
	{
        VTSurvey survey;
        AMAction doneButton;

        public VTFinishViewController(): base () 
        {

        }                       
        public VTFinishViewController(IntPtr ptr): base (ptr) 
        {

        }                       

        #region UIViewController
        public override void ViewDidLoad()
        {
            base.ViewDidLoad ();

            // The Done action is bound to the same Finish as the on-screen button.
            doneButton = AMAction.DoneButton(Finish);
            UIColor buttonColor = Pelvedor.Theme.VotingResultButtonColor;

            UIButton btnFinish = new UIButton();
            btnFinish.BackgroundColor = UIColor.Clear;
            btnFinish.Layer.CornerRadius = 14f;
            btnFinish.Layer.BorderColor = buttonColor.CGColor;
            btnFinish.Layer.BorderWidth = 1.0f;  
            btnFinish.SetTitle(Widget.Instance.Translate("Done", "finish_voting", "Terug"),UIControlState.Normal);
            btnFinish.SetTitleColor(buttonColor, UIControlState.Normal);

            // The 200-wide button is centred horizontally at a fixed top of 180; on a 320-wide
            // view its x is (320 - 200) / 2 = 60.
            var frame = new CGRect((View.Frame.Width - 200) / 2, 180f, 200, 50);
            btnFinish.Frame = frame;
            btnFinish.TouchUpInside += delegate
            {
                Finish();
            };
            this.View.Add(btnFinish);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }

        #endregion
    
        #region XML Methods
        void Finish()
        {
            PopOrDismiss ();
            // If the passed data is not an ApplicationItem, obj is null and the call throws. The
            // exception is caught and ignored, so only the pop or dismiss happens.
            try { var obj = ApplicationItem.GetData(PassthroughWidget.PassedArgument) as ApplicationItem;
                obj.Renderer.OpenTarget(obj);
            } catch(Exception e){}            
        }
        #endregion

		[System.Reflection.Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
			// Makes this class the controller created for the given item.
			item.ControllerType = typeof(VTFinishViewController);
		}
	}
}
