using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pelvedor.Services
{
	/// <summary>
	/// The rows of one table of the store on the device, each read as an entity; a table the store
	/// does not hold yet is empty.
	/// </summary>
	internal sealed class StorageSet<T> : IEnumerable<T>
	{
		readonly DataTable table;
		readonly Func<DataRow, T> entity;

		internal StorageSet(DataTable table, Func<DataRow, T> entity)
		{
			this.table = table;
			this.entity = entity;
		}

		/// <summary>
		/// The changes made to the rows so far are no longer tracked: the rows count as unchanged and
		/// keep their values.
		/// </summary>
		internal void ClearChangeTracking()
		{
			if (table != null)
				table.AcceptChanges();
		}

		public IEnumerator<T> GetEnumerator()
		{
			if (table == null)
				return Enumerable.Empty<T>().GetEnumerator();
			return table.Rows.Cast<DataRow>().Where(row => row.RowState != DataRowState.Deleted).Select(entity).ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
