using System;
using System.Linq.Expressions;

namespace Pelvedor
{
	/// <summary>
	/// Expressions on an object, run when they are asked for.
	/// </summary>
	internal static class A
	{
		/// <summary>
		/// The expression made ready to run on an object.
		/// </summary>
		internal static Func<T, object> Expr<T>(Expression<Func<T, object>> expression)
		{
			return expression.Compile();
		}

		internal static bool IsGreaterThan(this double value, double than)
		{
			return value > than;
		}

		/// <summary>
		/// The value when the condition holds; null otherwise.
		/// </summary>
		internal static object Then(this bool condition, object value)
		{
			return condition ? value : null;
		}

		/// <summary>
		/// The value to set the target to.
		/// </summary>
		internal static object Set(this double value, double target)
		{
			return value;
		}
	}
}
