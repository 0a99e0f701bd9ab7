using System.Data;

namespace Pelvedor
{
	/// <summary>
	/// The data set of a form's results: one table, Result, that a form fills with a column per
	/// field.
	/// </summary>
	internal class PelvedorDataSet : DataSet
	{
		public PelvedorDataSet()
		{
			Tables.Add(new DataTable("Result"));
		}

		internal DataTable ResultTable
		{
			get { return Tables["Result"]; }
		}
	}
}
