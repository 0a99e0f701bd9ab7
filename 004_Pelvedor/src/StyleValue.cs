using System;

namespace Pelvedor
{
	/// <summary>
	/// A value a theme may or may not give; Switch runs the action with it only when it is given,
	/// so the control keeps its own look otherwise.
	/// </summary>
	internal struct StyleValue<T>
	{
		readonly T value;
		readonly bool hasValue;

		public StyleValue(T value)
		{
			this.value = value;
			hasValue = value != null;
		}

		public bool HasValue { get { return hasValue; } }

		public void Switch(Action<T> some)
		{
			if (hasValue)
				some(value);
		}

		public static implicit operator StyleValue<T>(T value)
		{
			return new StyleValue<T>(value);
		}
	}
}
