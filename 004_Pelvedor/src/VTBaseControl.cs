using System;
using System.Collections.Generic;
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

		protected virtual void SetNextButton(){}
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
		public virtual void Next(){}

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
    }
}
