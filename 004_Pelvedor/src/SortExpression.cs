/*
 * Holds how to sort a list of TObject: a key selector, an optional comparer for the keys and a
 * direction. All three are fixed at construction through a chain of constructors that defaults to
 * ascending order and no comparer.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal sealed class SortExpression<TObject>
	{
		private Func<TObject, object> expression;

		private IComparer<object> comparer;

		private SortDirection direction;

		/// <summary>
		/// Name of the property to sort on and its direction; a null name makes this the default
		/// sort, whose property is taken from the data.
		/// </summary>
		internal KeyValuePair<string, SortDirection> sortPropertyKVP;

		internal SortProperty<TObject> SortProperty { get; set; }

		internal bool IsDefaultSort
		{
			get
			{
				// The field starts as a default pair whose key is null, so every new instance
				// counts as the default sort until sortPropertyKVP is given a name.
				return this.sortPropertyKVP.Key == null;
			}
		}

		internal Func<TObject, object> Expression
		{
			get
			{
				return this.expression;
			}
			private set
			{
				this.expression = value;
				return;
			}
		}

		internal IComparer<object> Comparer
		{
			get
			{
				return this.comparer;
			}
			private set
			{
				this.comparer = value;
				return;
			}
		}

		internal SortDirection Direction
		{
			get
			{
				return this.direction;
			}
			private set
			{
				this.direction = value;
				return;
			}
		}

		private SortExpression()
		{
			return;
		}

		public SortExpression(Func<TObject, object> expression) : this(SortDirection.Ascending, expression)
		{
			return;
		}

		public SortExpression(SortDirection direction, Func<TObject, object> expression) : this(direction, expression, null)
		{
			return;
		}

		public SortExpression(SortDirection direction, Func<TObject, object> expression, IComparer<object> comparer) : this()
		{
			this.Direction = direction;
			this.Expression = expression;
			// A null comparer is stored as it is; this class does not choose one in its place.
			this.Comparer = comparer;
			return;
		}
	}
}
