using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Foundation;
using UIKit;

using Pelvedor.New;

namespace Pelvedor
{
    /// <summary>
    /// Preserve keeps all members from being removed by the linker.
    /// </summary>
    [Preserve(AllMembers=true)]
    [Widget("Survey")]
    class VTBaseControl : WidgetBase, IVTQuestionTypeControl
    {
        #region properties
		protected UILabel lblQuestion;
		UIView controlContainer;
        protected UIView ControlContainer
        {
            get 
            {
                return controlContainer;
            }
        }

		ApplicationItem child;
        VTQuestionType questionType;
        VTQuestion question;
        List<VTAnswerOption> answerOptions;
        #endregion

        public VTBaseControl(): base () 
        {

        }                       
		public VTBaseControl(IntPtr ptr): base (ptr) 
		{

		}

        #region implemented abstract members of WidgetBase
		public override void ViewDidLoad () 
        {
			base.ViewDidLoad();
            SetupBaseControls();
		}

        /// <summary>
        /// Creates lblQuestion. The Question setter writes to it, so ViewDidLoad must run before
        /// Question is assigned.
        /// </summary>
        void SetupBaseControls()
        {
            controlContainer = new UIView();
            View.Add(controlContainer);

            lblQuestion = new UILabel();
            controlContainer.Add(lblQuestion);
            lblQuestion.MinimumFontSize = 13;
            // SetNextButton runs both at setup and when the theme is applied, so overrides must
            // tolerate repeated calls.
            SetNextButton();
        }

        public override void ApplyTheme()
        {
            controlContainer.BackgroundColor = UIColor.Clear;

            lblQuestion.BackgroundColor = UIColor.Clear;
            lblQuestion.TextColor = Pelvedor.Theme.DetailMessageColor;
            lblQuestion.Font = Pelvedor.Theme.ListCellDoubleLineMainLabelFont;
            lblQuestion.TextAlignment = Pelvedor.Theme.ListCellDoubleLineMainLabelAlignment;

			SetNextButton();
        }

		protected virtual void SetNextButton()
		{
			// One Next button at the bottom, above the control's own views, however often it is set.
			if (btnNext == null)
			{
				btnNext = new UIButton(UIButtonType.System);
				btnNext.TouchUpInside += OnNextClicked;
				View.AddSubview(btnNext);
			}
			btnNext.SetTitle(Widget.Instance.Translate("Next", "next_question", "Next"), UIControlState.Normal);
			btnNext.Frame = new CoreGraphics.CGRect(View.Bounds.Width - 110, View.Bounds.Height - 60, 100, 44);
			View.BringSubviewToFront(btnNext);
		}
		#endregion
            
		[System.Reflection.Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem item)
        {
            item.ControllerType = typeof(VTBaseControl);
        }
			
        #region IVTQuestionTypeControl implementation
        public VTQuestionType QuestionType
        {
            set 
            { 
                questionType = value;
            }
        }
        public VTQuestion Question
        {
            set 
            { 
                question = value;
				// The question content is HTML-encoded. For example, "&amp;" is shown as "&".
				lblQuestion.Text = System.Net.WebUtility.HtmlDecode(question.Question);
            }
        }
        public List<VTAnswerOption> AnswerOptions
        {
            set 
            { 
                answerOptions = value;
            }
        }
        #endregion

        #region Methods
		/// <summary>
		/// An empty hook that subclasses override to move to the next step.
		/// </summary>
		public virtual void Next()
		{
			// The options voted for are the question's answers; then the survey moves on.
			if (answerOptions != null)
				foreach (var option in answerOptions.Where(o => o.Selected))
					VTAnswer.GetWriter().Write(new VTAnswer(question, option, option.Content.Order));
			VTHelper.NextQuestion(question);
		}

		void OnNextClicked(object s, EventArgs e)
		{
			Next();
		}
		#endregion

		/// <summary>
		/// The answer options the control offers and their number (VTHelper sets both).
		/// </summary>
		public List<VTAnswerOption> Options { get; set; }

		protected int optionCount;
		public int OptionCount
		{
			set { optionCount = value; }
		}

		bool surveyStarted;

		UIButton btnNext;

		/// <summary>
		/// Opened for an item that holds a survey, the control starts it: its first question takes
		/// the control's place.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			var survey = ApplicationItem == null ? null : ApplicationItem.GetContainedItem<VTSurvey>();
			if (survey != null && !surveyStarted)
			{
				surveyStarted = true;
				VTHelper.StartSurvey(survey, NavigationController);
			}
		}

		/// <summary>
		/// The question label and container are made after the base's ViewDidLoad
		/// (SetupBaseControls), so the theme is applied as the control appears.
		/// </summary>
		protected override bool AppliesThemeOnLoad
		{
			get { return false; }
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			// Reading View loads it, and with it the controls, where it is not loaded yet.
			if (View != null)
				ApplyTheme();
		}
    }
}
