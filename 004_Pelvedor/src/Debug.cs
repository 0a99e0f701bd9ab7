using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The app's own debug output. Inside namespace Pelvedor it stands before System.Diagnostics.Debug,
	/// so it also carries the members of that class the code calls (WriteLine, Assert, ...).
	/// </summary>
	internal static class Debug
	{
		static string Format(string format, object[] args)
		{
			if (format == null)
				return string.Empty;
			if (args == null || args.Length == 0)
				return format;
			try
			{
				return string.Format(CultureInfo.InvariantCulture, format, args);
			}
			catch (FormatException)
			{
				return format + " " + string.Join(", ", args);
			}
		}

		static void Emit(string level, string message)
		{
			System.Diagnostics.Debug.WriteLine(level + message);
		}

		[Conditional("DEBUG")]
		public static void Log(MessageType type, string format, params object[] args)
		{
			Emit("[" + type + "] ", Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void LogError(MessageType type, string format, params object[] args)
		{
			Emit("[" + type + "] ERROR: ", Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void Log(string message)
		{
			Emit(string.Empty, message);
		}

		[Conditional("DEBUG")]
		public static void Log(IEnumerable<string> lines)
		{
			if (lines == null)
				return;
			foreach (var line in lines)
				Emit(string.Empty, line);
		}

		[Conditional("DEBUG")]
		public static void TraceFormat(string format, params object[] args)
		{
			Emit(string.Empty, Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void TraceUnformatted(string format, params object[] args)
		{
			Emit(string.Empty, Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void Message(string format, params object[] args)
		{
			Emit(string.Empty, Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void Warning(string format, params object[] args)
		{
			Emit("WARNING: ", Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void Error(string format, params object[] args)
		{
			Emit("ERROR: ", Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string message)
		{
			System.Diagnostics.Debug.WriteLine(message);
		}

		[Conditional("DEBUG")]
		public static void WriteLine(object value)
		{
			System.Diagnostics.Debug.WriteLine(value);
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string format, params object[] args)
		{
			System.Diagnostics.Debug.WriteLine(Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void WriteLineIf(bool condition, string message)
		{
			System.Diagnostics.Debug.WriteLineIf(condition, message);
		}

		[Conditional("DEBUG")]
		public static void Write(string message)
		{
			System.Diagnostics.Debug.Write(message);
		}

		[Conditional("DEBUG")]
		public static void Print(string message)
		{
			System.Diagnostics.Debug.Print(message);
		}

		[Conditional("DEBUG")]
		public static void Print(string format, params object[] args)
		{
			System.Diagnostics.Debug.Print(Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void Assert(bool condition)
		{
			System.Diagnostics.Debug.Assert(condition);
		}

		[Conditional("DEBUG")]
		public static void Assert(bool condition, string message)
		{
			System.Diagnostics.Debug.Assert(condition, message);
		}

		[Conditional("DEBUG")]
		public static void Fail(string message)
		{
			System.Diagnostics.Debug.Fail(message);
		}
	}
}
