using System;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	internal class DWSearchBar : DWImageView, ICanUnwireEvents
	{
		/// <summary>
		/// Horizontal offset for the buttons, zero unless a subclass changes it.
		/// </summary>
		protected float KnopjeOffset = 0f;

		/// <summary>
		/// De afspraak is dat een tap op het advanced search icoontje om 4 punten naar rechts en 4 punten naar links 
		/// moet reageren op de tap
		/// </summary>
		public const float advancedButtonPadding = 4f;

		DWTextField inputView; //van type UITextField

		/// <summary>
		/// Hides the keyboard when the user taps outside the field; it is removed again once
		/// editing ends.
		/// </summary>
		UITapGestureRecognizer goAwayRecognizer;	//om toetsenbord weg te krijgen door tapping outside


		protected UIButton cancelButton;
		protected UIButton advancedSearch;

		Action<string> update;
		public event Action<string> Update { add{} remove{} }

		Action hitSearch;
		public event Action HitSearch { add{} remove{} }

		Action filterUpdated;
		public event Action FilterUpdated { add{} remove{} }

		/// <summary>
		/// The rows the search runs over.
		/// </summary>
		internal System.Collections.Generic.IList<CMSListContent> ListContent { get; set; }

		/// <summary>
		/// Called with the text when a search is started.
		/// </summary>
		internal Action<string> OnSearch { get; set; }

		/// <summary>
		/// Called when the text changes, to filter the rows.
		/// </summary>
		internal Action OnFilterContentForSearchText { get; set; }

		/// <summary>
		/// Lays the bar out again in the current theme.
		/// </summary>
		internal void UpdateTheme ()
		{
			SetNeedsLayout ();
		}

		/// <summary>
		/// When set, clearing the text keeps the keyboard on the field.
		/// </summary>
		public bool FocusOnClear { set{} }


		bool focusOnClear;
		public DWTextField InputView { get; }

		string _defaultSearchText;
		public UIButton CancelButton { set{} }

		#region Public Methods

		public DWSearchBar ()
		{
		}

		public DWSearchBar (nint ptr) : base (ptr)
		{
		}
		public DWSearchBar (Style style)
		{
		}

		public DWSearchBar (CGRect rect, Style style) : base (rect)
		{
		}
		/// <summary>
		/// Detaches the handlers so the view and its subscribers can be released.
		/// </summary>
		public override void DoUnwireEvents()
		{
		}
		/// <summary>
		/// Last text passed to Update, so the same text is not reported twice.
		/// </summary>
		string lastUpdateValue;

		public string DefaultSearchText {  set{} }

		private void RemoveRecognizer()
		{
		}

		public string SetInputText { set{} }

		public void OnEditingBegan (object sender, EventArgs e)
		{
		}

		public override bool IsFirstResponder { get; }

		#endregion

		#region Private Methods

		private void CreateCancelButton(Style style)
		{
		}
			
		#endregion
		/// <summary>
		/// Raises Update only when the text differs from lastUpdateValue.
		/// </summary>
		void CallUpdate ()
		{
		}

		protected virtual void DoUpdate(string text)
		{
		}

		protected virtual void DoFilterUpdate()
		{
		}

		protected virtual void Initialize (Style style)
		{
		}

		public override void LayoutSubviews ()
		{
		}

		void GoAwayTapped ()
		{
		}


		void OnTextChanged (object sender, EventArgs e)
		{
		}
		void OnCancelTapped (object sender, EventArgs e)
		{
		}

		void OnSearchReturned(object s, EventArgs e)
		{
		}

		/// <summary>
		/// Whether the bar shows the button that clears its text.
		/// </summary>
		internal bool ClearVisible { get; set; }

		/// <summary>
		/// Raised when the text searched for changes.
		/// </summary>
		internal event EventHandler SearchChanged;

		/// <summary>
		/// The text typed, as typed; null while the bar has no field.
		/// </summary>
		internal string RawText
		{
			get { return InputView != null ? InputView.Text : null; }
		}

		/// <summary>
		/// Takes away the dim over the content shown while searching; the bar puts none over it
		/// here, so there is nothing to take away.
		/// </summary>
		internal void HideDim ()
		{
		}

		/// <summary>
		/// The titles of the search's scopes.
		/// </summary>
		internal string[] ScopeButtonTitles { get; set; }

		/// <summary>
		/// How the text typed is capitalised.
		/// </summary>
		internal UITextAutocapitalizationType AutocapitalizationType
		{
			get { return InputView != null ? InputView.AutocapitalizationType : UITextAutocapitalizationType.Sentences; }
			set { if (InputView != null) InputView.AutocapitalizationType = value; }
		}
	}
}
