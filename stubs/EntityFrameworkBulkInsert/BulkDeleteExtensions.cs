// Stand-in of EntityFramework.BulkInsert's extensions: there is no database behind it here.
using System.Data;

namespace EntityFramework.BulkInsert.Extensions
{
	/// <summary>
	/// Stand-in of the bulk operations, which are not part of this build: no database is behind
	/// them here, so a bulk delete deletes nothing, and the table's own rows stay as they are.
	/// </summary>
	public static class BulkDeleteExtensions
	{
		/// <summary>
		/// Deletes the stored rows with the keys of the table's rows.
		/// </summary>
		public static void BulkDelete(this DataTable table)
		{
		}
	}
}
