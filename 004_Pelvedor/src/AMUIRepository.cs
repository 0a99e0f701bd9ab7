using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Reads the validated input values of a screen by their binding path.
	/// </summary>
	internal class AMUIRepository
	{
		static readonly AMUIRepository instance = new AMUIRepository();

		internal static AMUIRepository Instance { get { return instance; } }

		internal static bool IsNullOrWhiteSpace(string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}

		/// <summary>
		/// The value of the input bound to the path on the screen's model (its controller); null
		/// when no input has that path, or its value is blank or does not validate.
		/// </summary>
		internal object GetValidatedValue(string path, object jsModel)
		{
			var controller = jsModel as UIViewController;
			if (controller == null || path == null)
				return null;
			var input = FindInputs(controller.View).FirstOrDefault(i => i.Binding != null && i.Binding.Path == path);
			if (input == null)
				return null;
			input.Binding.Value = input.Value;
			if (!input.Binding.Validate())
				return null;
			var value = input.Value;
			if (value == null || IsNullOrWhiteSpace(value.ToString()))
				return null;
			return value;
		}

		static System.Collections.Generic.IEnumerable<IInputControl> FindInputs(UIView view)
		{
			if (view == null)
				yield break;
			var input = view as IInputControl;
			if (input != null)
				yield return input;
			foreach (var subview in view.Subviews)
				foreach (var inner in FindInputs(subview))
					yield return inner;
		}
	}
}
