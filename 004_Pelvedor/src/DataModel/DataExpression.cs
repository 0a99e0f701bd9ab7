using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// A named query on the content: the entity it reads and the query itself (e.g.
	/// "Path=CMSListContent && Take=50").
	/// </summary>
	internal class DataExpression
	{
		internal string ExpressionName { get; set; }

		internal string TargetEntityName { get; set; }

		internal string ExpressionString { get; set; }

		internal Pelvedor.Enums.ExpressionTypeOption ExpressionType { get; set; }
	}
}
