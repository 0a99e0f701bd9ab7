using System;

namespace Pelvedor
{
	/// <summary>
	/// A widget setting of an object, written and read through the two functions given.
	/// </summary>
	class DelegateProperty<TObject, TValue>
	{
		readonly Action<TObject, TValue> set;
		readonly Func<TObject, TValue> get;

		internal DelegateProperty(Action<TObject, TValue> set, Func<TObject, TValue> get)
		{
			this.set = set;
			this.get = get;
		}

		internal TValue GetValue(TObject target)
		{
			return get(target);
		}

		internal void SetValue(TObject target, TValue value)
		{
			set(target, value);
		}
	}
}
