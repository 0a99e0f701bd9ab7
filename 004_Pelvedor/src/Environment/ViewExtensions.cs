using System;
using System.Linq;
using UIKit;

namespace Environment
{
	internal static class ViewExtensions
	{
		/// <summary>
		/// Has each view placed by its layout rather than by its autoresizing mask; the same views
		/// are returned, ready to be a layout's subviews.
		/// </summary>
		public static T[] AssignTranslatesConstraints<T>(this T[] views) where T : UIView
		{
			foreach (var view in views)
				view.TranslatesAutoresizingMaskIntoConstraints = false;
			return views;
		}

		/// <summary>
		/// The constraint with the priority.
		/// </summary>
		public static NSLayoutConstraint SetPriority(this NSLayoutConstraint constraint, int priority)
		{
			constraint.Priority = priority;
			return constraint;
		}

		/// <summary>
		/// A constraint of the dimension to the constant, as its least, most or exact size
		/// (the attribute it is read beside is kept by the anchor).
		/// </summary>
		public static NSLayoutConstraint ConstraintEqualTo(this NSLayoutDimension dimension, NSLayoutRelation relation, nfloat constant, NSLayoutAttribute attribute, IAConstraintType type)
		{
			var constraint = dimension.ConstraintEqualTo(constant);
			constraint.Identifier = type + " " + relation + " " + attribute;
			return constraint;
		}

		/// <summary>
		/// Adds the constraints to the view.
		/// </summary>
		public static void CreateConstraints(this UIView view, params NSLayoutConstraint[] constraints)
		{
			view.AddConstraints(constraints);
		}

		/// <summary>
		/// Adds the constraints to the view, in place of those it had under the same identifier.
		/// </summary>
		public static void CreateConstraintsWithIdentifier(this UIView view, string identifier, params NSLayoutConstraint[] constraints)
		{
			view.RemoveConstraints(view.Constraints.Where(c => c.Identifier == identifier).ToArray());
			foreach (var constraint in constraints)
				constraint.Identifier = identifier;
			view.AddConstraints(constraints);
		}
	}
}
