using Pelvedor.DataModel;

namespace Pelvedor.Controls
{
	/// <summary>
	/// A control's binding to an input of the form: its data type and the web service parameter
	/// it fills.
	/// </summary>
	internal class UIControlDataBinding : DWInputItem
	{
		public WSInputParameter ParameterBinding
		{
			get { return ParamBinding; }
			set { ParamBinding = value; }
		}
	}
}
