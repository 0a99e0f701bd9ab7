using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A contact form's text field, or text area when multiline; the field's label is its
	/// placeholder. Read-only in script mode.
	/// </summary>
	internal class DWEmbeddedTextedit : UIView, IInputControl
	{
		readonly UITextField textField;
		readonly UITextView area;

		public DWEmbeddedTextedit(CFController form, Guid resourceId, CFController.CFFieldIndex fieldIndex, string text, bool multiline, bool script)
			: base(new CGRect(0, 0, 200, multiline ? 100 : 31))
		{
			Form = form;
			ResourceId = resourceId;
			FieldIndex = fieldIndex;
			if (multiline)
			{
				area = new UITextView(Bounds) { Text = text, Editable = !script };
				AddSubview(area);
			}
			else
			{
				textField = new UITextField(Bounds) { Text = text, Placeholder = form[fieldIndex], Enabled = !script };
				AddSubview(textField);
			}
		}

		internal CFController Form { get; private set; }

		internal Guid ResourceId { get; private set; }

		internal CFController.CFFieldIndex FieldIndex { get; private set; }

		public object Value
		{
			get { return textField != null ? textField.Text : area.Text; }
		}

		public bool IsRequired { set { } }

		public string DataType { set { } }

		public DataModel.WSInputParameter ParameterBinding { set { } }

		public void Bind()
		{
		}

		public void Reset()
		{
			if (textField != null)
				textField.Text = string.Empty;
			else
				area.Text = string.Empty;
		}

		/// <summary>
		/// A disposed textField is emptied.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Reset();
			base.Dispose(disposing);
		}

		IControlDataBinding IInputControl.Binding { get { return null; } }

		Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
	}
}
