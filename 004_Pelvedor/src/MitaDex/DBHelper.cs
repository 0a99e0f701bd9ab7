using System;
using foundation = Foundation;
using system = System;
using syslinq = System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Pelvedor.DataModel;

#if ANDROID
using Android.Database;
#endif
namespace MitaDex {
	using system = System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using syslinq = System.Linq;
	using static System.Console;
	using static System.Environment;
	using static System.Math;
	using static System.Linq.Enumerable;
	using System.Data;
	using System.Linq;

internal static class DBHelper
{

	internal class DBTableInfo
	{
		static internal readonly string[] SkipEverything = new string[] { "$" };
		internal string TableName { private get; set; }
		internal string[] SkipFields { private get; set; }
		internal string[] PrimaryKey { private get; set; }
		internal bool CaseSensitive { private get; set; }
		internal bool MergeColumns { private get; set; }
		internal DBTableInfo ()
		{
		}
		internal DBTableInfo(string TableName, string[] SkipFields = null, string[] PrimaryKey = null, bool CaseSensitive = false) {
			this.TableName = TableName;
			this.SkipFields = SkipFields;
			this.PrimaryKey = PrimaryKey;
			this.CaseSensitive = CaseSensitive;
		}
	}
   

	#region Public Static Fields
	internal static readonly string[] DefaultPrimaryKey = new string[] { "_id" };
	internal static readonly string IsDeletedKey = "isDeleted";
	#endregion

	#region Private Static Fields
	private static bool IsTrimming = false;
	internal static Dictionary<string, DBTableInfo> TableInfo = new Dictionary<string, DBTableInfo> {
	};
	private static readonly string[] NeverCountFields;
	#endregion

	#region Public Static Methods
	/// <summary>
	/// Moves a data table from one memory resident dataset to another
	/// This operation may be too cpu intensive for large datasets, but should take very little time for transactional data
	/// 
	/// Warning : Be cafeful of any data that is being reflected/used/cached elsewhere because it will change in memory once
	///           you perform these operations on memory objects
	/// 
	/// Post Change to Data
	/// * src contains data
	/// * tgt contains schema
	/// * move the table from src into tgt and remove it from src
	/// 
	/// Example:
	/// 	MoveDataTable("MasterTable", src, tgt);//move data back into memory object
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="src">Source Dataset that contains the data</param>
	/// <param name="tgt">Target Dataset that contains the schema</param> 
	/// <param name="ignoreIfExists">Leave the target untouched if it already holds the table</param>
	internal static void MoveDataTable (string name, DataSet src, DataSet tgt, bool ignoreIfExists = false) {
		// Current storage data is in src
		if (src.Tables [name] == null) {
			throw new Exception ("Copying non-existent table: [" + name + "]");
		}
		if (tgt.Tables [name] != null) {
			if (ignoreIfExists) {
				return;
			} else {
				System.Diagnostics.Debug.WriteLine ("Cannot add/move source table [" + name + "] to target [" + tgt.Namespace + "], table already exists");
				tgt.Tables.Remove (name);
			}
		}
		tgt.Tables.Add (src.Tables [name].Copy ());

		// Remove data table from src
		src.Tables.Remove (name);
	}

	internal static void DumpDataSet (DataSet ds) {
		foreach (DataTable dt in ds.Tables) {
			DumpTable (dt);
		}
	}

	internal static void DumpTable (DataTable dt) {
		if (dt == null) {
			System.Diagnostics.Debug.WriteLine("Table null");
			return;
		}
		if (!AliceConstraints.Verbose)
			return;
		System.Diagnostics.Debug.WriteLine ("TABLE: [" + dt.TableName + "] =============");
		System.Diagnostics.Debug.WriteLine ("\tColumns:");
		for (int i = 0; i < dt.Columns.Count; i++) {
			var col = dt.Columns [i];
			System.Diagnostics.Debug.WriteLine ("\t\t[" + i.ToString () + ": " + col.ColumnName + " : " + col.DataType.ToString () + "]");
		}
		System.Diagnostics.Debug.Write ("\tPrimaryKeys: ");
		if (dt.PrimaryKey == null) {
			System.Diagnostics.Debug.Write ("(none)");
		}
		for (int i = 0; null != dt.PrimaryKey && i < dt.PrimaryKey.Length; i++) {
			var col = dt.PrimaryKey [i];
			System.Diagnostics.Debug.Write ("\"" + col.ColumnName + "\" ");
		}
		System.Diagnostics.Debug.WriteLine ("");
		System.Diagnostics.Debug.WriteLine ("\tRows: (" + dt.Rows.Count.ToString () + ")");
		for (int i = 0; i < dt.Rows.Count; i++) {
			if (i > 30) {
				System.Diagnostics.Debug.WriteLine ("\t\tIgnoring the remaining rows. Too many rows..." + (dt.Rows.Count-i).ToString() + " rows left");
				break;
			}
			DataRow r = dt.Rows [i];
			System.Diagnostics.Debug.WriteLine ("\t\t" + i.ToString () + ":");
			for (int j = 0; j < dt.Columns.Count; j++) {
				var col = dt.Columns [j];
				System.Diagnostics.Debug.WriteLine ("\t\t\t[" + col.ColumnName + "] = \"" + r [col].ToString () + "\"");
			}
		}
	}

	internal static void DumpTableStructure (DataTable table) {
		if (table == null) {
			System.Diagnostics.Debug.WriteLine("Argument null");
			return;
		}
		System.Diagnostics.Debug.WriteLine("");
		System.Diagnostics.Debug.WriteLine("DUMP TABLE STRUCTURE [" + table.TableName + "] =============");
		{
			System.Diagnostics.Debug.WriteLine("PRIMARY KEYS " + (null != table.PrimaryKey ? "(" + table.PrimaryKey.Length + ")" : "(null)"));
			for (var i = 0; null != table.PrimaryKey && i < table.PrimaryKey.Length; i++)
			{
				var picol = table.PrimaryKey[i];
				System.Diagnostics.Debug.WriteLine(i.ToString () + " The column this PK constraint is based upon = [" + (picol.ColumnName ?? "(null)") + "]");
			}
		}
		{
			System.Diagnostics.Debug.WriteLine("COLUMNS " + (null != table.Columns ? "(" + table.Columns.Count + ")" : "(null)"));
			for (var i = 0; null != table.Columns && i < table.Columns.Count; i++)
			{
				var dc = table.Columns[i];
				System.Diagnostics.Debug.WriteLine(i.ToString () + " [" + (dc.ColumnName ?? "(null)") + "] AllowDBNull=" + dc.AllowDBNull +
					" AutoIncrement=" + dc.AutoIncrement +
					" AutoIncrementSeed=" + dc.AutoIncrementSeed +
					" AutoIncrementStep=" + dc.AutoIncrementStep +
					" Caption=" + dc.Caption +
					" DefaultValue=" + dc.DefaultValue +
					" MaxLength=" + dc.MaxLength +
					" DataType=" + dc.DataType +
					" ExtendedProperties=" + dc.ExtendedProperties +
					" Expression=\"" + dc.Expression + "\"");
			}
		}
		{
			System.Diagnostics.Debug.WriteLine("CONSTRAINTS " + (null != table.Constraints ? "(" + table.Constraints.Count + ")" : "(null)"));
			for (var i = 0; null != table.Constraints && i < table.Constraints.Count; i++)
			{
				var ctraint = table.Constraints[i];
				System.Diagnostics.Debug.WriteLine("" + i + 
					" [" + ctraint.ConstraintName + "]");
			}
		}
		{
			System.Diagnostics.Debug.WriteLine("ROWS " + (null != table.Rows ? "(" + table.Rows.Count + ")" : "(null)"));
		}
	}

	#endregion
}
}
