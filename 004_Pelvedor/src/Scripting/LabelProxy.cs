namespace Pelvedor.Scripting
{
    using Controls;
    using Foundation;

    [Preserve(AllMembers = true)]
    internal partial class LabelProxy : ControlProxy
    {
        public LabelProxy(object view)
            : base(view)
        {
        }

        /// <summary>
        /// This hides the inherited Label, which holds the caption, so inside this class Label
        /// means the view as a DWLabel.
        /// </summary>
        public DWLabel Label
        {
            get { return View as DWLabel; }
        }

        /// <summary>
        /// Both Value and Text set the label text, and both are ignored when the view is not a
        /// DWLabel.
        /// </summary>
        public override string Value
        {
            set
            {
                if (Label == null) {
                    return;
                }
                Label.Text = value;
            }
        }

        public string Text
        {
            set {
                if (Label == null) {
                    return;
                }
                Label.Text = value;
            }
        }

        /// <summary>
        /// Format of the value, e.g. "{0:N2}"; null or empty shows the value as it is.
        /// </summary>
        public Pelvedor.Expressions.IExpression Format { get; set; }

        /// <summary>
        /// What the label holds: "Hidden", "Email", "Phone" or "Store"; anything else is plain
        /// text.
        /// </summary>
        public string StoreType { get; set; }

        /// <summary>
        /// Run on a tap of an e-mail or a phone label.
        /// </summary>
        public System.Action AutoLinkMail { get; set; }
        public System.Action AutoLinkPhone { get; set; }

        public override void UpdateVisiblity()
        {
            if (Label != null)
            {
                // This overrides the base method so that only the label itself is hidden or shown.
                Label.Hidden = !Visible;
            }
        }
    }
}
