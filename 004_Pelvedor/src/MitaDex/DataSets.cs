namespace MitaDex
{
	/// <summary>
	/// Interface for our own Dataset reader
	/// </summary>
	internal interface IDataSetReaderIntf
	{
		/// <summary>
		/// StartFieldDefs and StartRows return an int, while the writer's methods of the same names
		/// take the count as a parameter.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void EndFieldDefs();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void EndRows();
		/// <summary>
		/// fieldInfo is an out parameter, so every implementation must assign it before returning.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void GetField(int fieldIndex, out TFieldInfo fieldInfo);
		/// <summary>
		/// varArray is passed by ref, so the reader may replace the array as well as fill it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void GetRow(int rowIndex, ref object[] varArray);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		string GetTableName();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		bool IsEmpty();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		int StartFieldDefs();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		int StartRows();
	}

	/// <summary>
	/// Interface for our own Dataset writer
	/// </summary>
	internal interface IDataSetWriterIntf
	{
		/// <summary>
		/// Writer side: it receives the table name, the field definitions and the rows through
		/// these calls, each addressed by index.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void AddField(int fieldIndex, TFieldInfo fieldInfo);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void AddRow(int rowIndex, object[] varArray);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void EndFieldDefs();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void EndRows();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void SetTableName(string name);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void StartFieldDefs(int fieldCount);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void StartRows(int rowCount);
	}

	/// <summary>
	/// The buildin dataset field information
	/// </summary>
	internal struct TFieldInfo 
	{
		/// <summary>
		/// The Name of the field
		/// </summary>
		internal string FieldName;
		/// <summary>
		/// The type of the field (see <see cref="DelphiVarType " />
		/// </summary>
		internal byte FieldType;
		/// <summary>
		/// The size of the field
		/// </summary>
		internal int FieldSize;
		/// <summary>
		/// Display Label of the field - used to carry the display information for the edit Only We use it to transport the field metadata.
		/// </summary>
		internal string DisplayLabel;
		/// <summary>
		/// Display Width of the field  - used to carry the line no  for the edit Only We use it to transport the field metadata. 
		/// </summary>
		internal int DisplayWidth;
		/// <summary>
		/// Visble - Field metadata we  use it to transport the column order
		/// </summary>
		internal bool Visible;
		/// <summary>
		/// ReadOnly - Field metadata we  use it to transport groupID
		/// </summary>
		internal bool FReadOnly;
		/// <summary>
		/// EditMask - Field metadata we  use it to transport AutoCreate info
		/// </summary>
		internal string EditMask;
	}
}
