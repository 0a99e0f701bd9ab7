/*
 * A text-area input control whose settings are write-only. Values set from outside are kept in
 * fields and read back only through the explicit IInputControl members, while Bind and Reset do
 * nothing.
 */
using Foundation;
using UIKit;
using CoreGraphics;

using Pelvedor;

namespace Pelvedor
{
	class DWTextArea : ILayoutTemplateControl, IInputControl
	{

		bool isRequired;
		public bool IsRequired{ set{ isRequired = value;}}

		string dataType;
		public string DataType{ set{ dataType = value;}}

		Pelvedor.DataModel.WSInputParameter parameterBinding;
		public Pelvedor.DataModel.WSInputParameter ParameterBinding{ set { parameterBinding = value; } }

		IControlDataBinding binding;

		public void Bind()
		{			
		}

		public void Reset()
		{			
		}
				

		public IControlDataBinding Binding{ set{ binding = value;}}
				

		object value;
		public object Value{ set{ this.value = value;}}

		public System.Drawing.AMSize? DeclaredSize { get; set; }


		object IInputControl.Value {
			get { return value; }
		}

		public void Dispose()
		{
			// Only the value is released; the binding, parameter binding and other settings keep
			// their references.
			value = null;
		}

		IControlDataBinding IInputControl.Binding { get { return binding; } }

		Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
	}
}
