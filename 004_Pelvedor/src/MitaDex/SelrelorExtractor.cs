/*
 * Wraps System.Data tables behind the dataset reader and writer interfaces, and gathers the
 * conversion entry points between streams, arrays, dictionaries, tables and objects, together with
 * field type codes and error message templates. TDSToStream answers the reader interface's queries
 * straight from its DataTable. TStreamToDS keeps its table in the same way for the writer
 * interface. The Antlr.Runtime part declares character streams built on ANTLRStringStream that are
 * created from a file name or a TextReader.
 */
namespace MitaDex
{
  using System;
  using System.Collections;
  using System.Data;
  using System.Globalization;
  using System.IO;
  using System.Text;
  using System.Text.RegularExpressions;


  /// <summary>
  /// Each query made through the reader interface is answered from the current FDT: the table's
  /// name, whether it has rows, and the column and row counts.
  /// </summary>
  class TDSToStream : IDataSetReaderIntf
  {
    internal TDSToStream(DataTable DT)
    {
      FDT = DT;
    }

    public void EndFieldDefs()
    {
    }

    public void EndRows()
    {
    }

    public void GetField(int fieldIndex, out TFieldInfo fieldInfo)
    {
      // An out parameter has to be assigned before return, so every fieldIndex gets
      // default(TFieldInfo).
      fieldInfo = default(TFieldInfo);
    }

    public void GetRow(int rowIndex, ref object[] varArray)
    {
    }

    public string GetTableName()
    {
      // The constructor stores DT without a check, so if it was null this and the other members
      // that read FDT throw NullReferenceException.
      return FDT.TableName;
    }

    public bool IsEmpty()
    {
      // Only rows are counted, so a table with three columns and no rows is empty, and StartRows
      // then returns 0.
      return FDT.Rows.Count == 0;
    }

    /// <summary>
    /// Returns the number of fields (columns) to be read.
    /// </summary>
    public int StartFieldDefs()
    {
      return FDT.Columns.Count;
    }

    /// <summary>
    /// Returns the number of rows to be read.
    /// </summary>
    public int StartRows()
    {
      return FDT.Rows.Count;
    }

    /// <summary>
    /// The field is internal and not readonly, so code elsewhere in the assembly can replace it,
    /// and each method reads whatever table it holds at call time.
    /// </summary>
    internal DataTable FDT;
  }


  /// <summary>
  /// The table given to the constructor is kept in FDT, mirroring TDSToStream, as the target behind
  /// IDataSetWriterIntf.
  /// </summary>
  class TStreamToDS : IDataSetWriterIntf
  {
    internal TStreamToDS(DataTable dataTable)
    {
      FDT = dataTable;
    }

    public void AddField(int fieldIndex, TFieldInfo fieldInfo)
    {
    }

    public void AddRow(int rowIndex, object[] varArray)
    {
    }

    public void EndFieldDefs()
    {
    }

    public void EndRows()
    {
    }

    public void SetTableName(string name)
    {
    }

    public void StartFieldDefs(int fieldCount)
    {
    }

    public void StartRows(int rowCount)
    {
    }

    internal DataTable FDT;
  }


  static class DataStreamConverter
  {
    internal static MitaDex.DelphiVarType[] CTypeCodeToVarTypeArray;

    /// <summary>
    /// The templates with {0} take one argument through string.Format, so
    /// string.Format(err_UnsupportedVariantType, 17) yields "Unsupported variant type 17";
    /// err_InvalidBinaryFormat takes none.
    /// </summary>
    internal const string err_IDispatchMarshalingNotSupported = "IDispatch marshaling not supported {0}";

    internal const string err_InvalidBinaryFormat = "Invalid binary format";

    internal const string err_InvalidVarArrayDimCount = "Invalid var array dim count {0}";

    internal const string err_UnsupportedVariantType = "Unsupported variant type {0}";

    internal const string err_VariantIsNotArray = "Variant is not array {0}";

    /// <summary>
    /// The eight fvt codes run from 0 to 7 without gaps, so each fits in the byte that
    /// StreamWriteFieldType takes, and any value above fvtBlob (7) is outside the set.
    /// </summary>
    public const int fvtNull = 0x0;

    public const int fvtBoolean = 0x1;

    public const int fvtString = 0x2;

    public const int fvtDateTime = 0x3;

    public const int fvtInt32 = 0x4;

    public const int fvtFloat = 0x5;

    public const int fvtCurrency = 0x6;

    public const int fvtBlob = 0x7;

    internal static void StreamToStringArray(Stream Stream, ref string[] StrArray)
    {
    }

    internal static void StreamToVariantArray(Stream Stream, out object[] VarArray)
    {
      // The out parameter must be assigned before return, so callers receive null here;
      // StreamToIntegerArray does the same for IntArray.
      VarArray = null;
    }

    internal static void StreamToIntegerArray(Stream Stream, out int[] IntArray)
    {
      IntArray = null;
    }

    internal static void StreamWriteDate(Stream Stream, DateTime value)
    {
    }

    internal static void StreamWriteTimeSpan(Stream Stream, TimeSpan value)
    {
    }

    internal static void StreamWriteDouble(Stream Stream, double value)
    {
    }

    internal static void StreamWriteDecimal(Stream Stream, decimal value)
    {
    }

    internal static void StreamWriteSingle(Stream Stream, float value)
    {
    }

    internal static void StreamWriteInt64(Stream Stream, long value)
    {
    }

    static void StreamWriteGuid(Stream Stream, Guid guid)
    {
    }

    static void StreamWriteDateTimeOffset(Stream Stream, DateTimeOffset dateTimeOffset)
    {
    }

    internal static void StreamWriteInteger(Stream Stream, int value)
    {
    }

    internal static void StreamWriteWord(Stream Stream, ushort value)
    {
    }

    internal static void StreamWriteSmallInt(Stream Stream, short value)
    {
    }

    internal static void StreamWriteShortInt(Stream Stream, sbyte value)
    {
    }

    internal static void StreamWriteBoolean(Stream Stream, bool Value)
    {
    }

    internal static void StreamWriteByte(Stream Stream, byte value)
    {
    }

    internal static void StreamWriteString(Stream Stream, string Value)
    {
    }

    internal static void StreamWriteUTF8String(Stream Stream, string Value)
    {
    }

    static void StreamWriteVariantType(Stream Stream, DelphiVarType lType)
    {
    }

    internal static void StreamWriteVariant(Stream Stream, object AVariant)
    {
    }

    internal static void StreamWriteVariantArray(Stream Stream, object AVariant)
    {
    }

    internal static void StreamWriteVariantByteArray(Stream Stream, object AVariant)
    {
    }

    internal static void StreamWriteFieldType(Stream Stream, byte Value)
    {
    }

    internal static void StringArrayToStream(string[] StrArr, Stream Stream)
    {
    }

    internal static void VariantArrayToStream(object[] VarArr, Stream Stream)
    {
    }

    internal static void StreamToStringhash(Stream input, Hashtable hash)
    {
    }

    internal static void StreamToListDictionary(Stream input, System.Collections.Specialized.ListDictionary list)
    {
    }

    internal static void StreamToGenericList(Stream input, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> strings)
    {
    }

    internal static void StringhashToStream(Hashtable hash, Stream output)
    {
    }

    internal static void ListDictionaryToStream(System.Collections.Specialized.ListDictionary list, Stream output)
    {
    }

    internal static void DSReaderToStream(IDataSetReaderIntf DS, Stream Stream)
    {
    }

    internal static void StreamToDSWriter(Stream Stream, IDataSetWriterIntf DS)
    {
    }

    /// <summary>
    /// Overload resolution picks this version for a DataSet argument and the next one for a
    /// DataTable; keepOpen is false whenever the caller omits it.
    /// </summary>
    internal static void DataTableToStream(DataSet DT, Stream output, bool keepOpen = false)
    {
    }

    internal static void DataTableToStream(System.Data.DataTable DT, Stream output, bool keepOpen = false)
    {
    }

    internal static void ObjectToStream(object obj, Stream output, bool keepOpen = false)
    {
    }

    /// <summary>
    /// As with DataTableToStream, the second argument's type, DataTable or DataSet, decides which
    /// of the two overloads runs.
    /// </summary>
    internal static void StreamToDataTable(Stream input, System.Data.DataTable DT)
    {
    }

    internal static void StreamToDataTable(Stream input, System.Data.DataSet DS)
    {
    }

    internal static void StreamToObject(Stream input, object obj)
    {
    }
  }


  /// <summary>
  /// Static readonly fields can be assigned only in a static initializer or static constructor, so
  /// after type initialization the arrays, regexes and culture held here cannot be replaced.
  /// </summary>
  class Global
  {
    private static readonly System.Globalization.CultureInfo culture;

    private static readonly char[] TrueValues;

    private static readonly char[] FalseValues;

    private static readonly System.Text.RegularExpressions.Regex TimeRegex;

    private static readonly string[] TimezoneNames;

    private static readonly string[] TimezoneOffsets;

    private static readonly System.Text.RegularExpressions.Regex digitsOnly;

    private static readonly char[] decimalPoints;

    public Global()
    {
    }
  }
}



namespace Antlr.Runtime
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using DebugManager = System.Diagnostics.Debug;
  using StringBuilder = System.Text.StringBuilder;
  using System.Text;


  [Serializable]
  public class ANTLRFileStream : ANTLRStringStream
  {
    public ANTLRFileStream(string fileName)
    {
    }

    public ANTLRFileStream(string fileName, Encoding encoding)
    {
    }

    public virtual void Load(string fileName, Encoding encoding)
    {
    }

    /// <summary>
    /// A get-only auto-property can be assigned only inside this class's constructors, and until it
    /// is assigned it reads as null.
    /// </summary>
    public override string SourceName
    {
      get;
    }
    
    /// <summary>
    /// The field is protected, so subclasses such as overrides of Load can read and set the name
    /// directly.
    /// </summary>
    protected string fileName;
  }


  [Serializable]
  public class ANTLRReaderStream : ANTLRStringStream
  {
    /// <summary>
    /// Both sizes are 1024 and, as public constants, their values are copied into any code that
    /// uses them at compile time.
    /// </summary>
    public const int ReadBufferSize = 1024;
    public const int InitialBufferSize = 1024;

    public ANTLRReaderStream(TextReader r)
    {
    }

    public ANTLRReaderStream(TextReader r, int size) 
    {
    }

    public ANTLRReaderStream(TextReader r, int size, int readChunkSize)
    {
    }

    /// <summary>
    /// Load is virtual, so a subclass can change how characters are taken from the TextReader,
    /// using the given size and readChunkSize.
    /// </summary>
    public virtual void Load(TextReader r, int size, int readChunkSize) 
    {
    }
  }
}
