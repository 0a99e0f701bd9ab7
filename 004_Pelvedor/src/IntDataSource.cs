namespace Pelvedor
{
	/// <summary>
	/// The numbers a picker wheel offers: from Minimum to Maximum in steps of IncrementBy.
	/// </summary>
	internal class IntDataSource
	{
		internal int IncrementBy { get; set; } = 1;

		internal int Minimum { get; set; }

		internal int Maximum { get; set; }

		/// <summary>
		/// The number of the row.
		/// </summary>
		internal int Get(int index)
		{
			return Minimum + index * IncrementBy;
		}
	}
}
