using System;
using System.Collections.Generic;
using System.Text;
using Pelvedor.DataModel;
using Pelvedor.Expressions;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Newtonsoft.Json.Linq;


namespace Pelvedor
{
	internal class TextTemplate : IExpression
	{
		/// <summary>
		/// Prefix that marks a tag body as a script expression instead of a field path.
		/// </summary>
		const string SCRIPTSCHEME = ".";
		const string EMPTYTAG = "{}";
		/// <summary>
		/// An empty tag "{}" is swapped for this spaced form so it is not taken as a tag to be
		/// replaced.
		/// </summary>
		const string EMPTYTAG_PLACEHOLDER = "{ }";
		static readonly string[] REPLACED = new string[] { EMPTYTAG, EMPTYTAG_PLACEHOLDER };

		#region Member private variables

		StringBuilder builder;
		/// <summary>
		/// Set once Setup has run; parsing is skipped while this is true.
		/// </summary>
		bool initialized;
		/// <summary>
		/// Guards Setup so the parsed parts are built once even when values are read from several
		/// threads.
		/// </summary>
		object setupLock;
		/// <summary>
		/// Literal text and bindings in template order; the output is their values joined in this
		/// order.
		/// </summary>
		List<IPart> parts;
		/// <summary>
		/// Maps a tag name to the parser that handles its input.
		/// </summary>
		Dictionary<string, Action<string>> handlers;

		string _Template;
		/// <summary>
		/// The text parsed by the TextTemplate class, containing both the text and the tags to be replaced by the text retrieved from the DataObject.
		/// State: WS
		/// </summary>
		internal string Template {
			set {
				lock (setupLock) {
					_Template = value;
					initialized = false;
				}
			}
		}

		object _DataObject;
		/// <summary>
		/// Specifies the Datasource.
		/// State: WS
		/// </summary>
		internal object DataObject { set{ _DataObject = value; } }

		ApplicationItem _ApplicationItem;
		/// <summary>
		/// Specifies the CMSApp object related used for converting foreign key replaces.
		/// State: WS
		/// </summary>
		internal ApplicationItem ApplicationItem { set{ _ApplicationItem = value; } }
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the TextTemplate class and
		/// sets the Template property. Use this if no DataObject is available (yet).
		/// </summary>
		/// <param name="template">The template to use</param>
		public TextTemplate (string template = null)
		{
			setupLock = new object ();
			builder = new StringBuilder ();
			Prepare ();
			Template = template;
		}

		/// <summary>
		/// Fills the template with the fields of the data object: every tag is replaced by its
		/// value, a missing field gives an empty text.
		/// </summary>
		internal string Apply (object dataObject)
		{
			DataObject = dataObject;
			return ToString ();
		}

		public object Evaluate (object context)
		{
			return Apply (context);
		}

		public override string ToString ()
		{
			Setup ();
			lock (setupLock) {
				builder.Clear ();
				foreach (var part in parts) {
					var value = part.Value;
					if (value != null)
						builder.Append (Convert.ToString (value, System.Globalization.CultureInfo.CurrentCulture));
				}
				return builder.ToString ();
			}
		}

		/// <summary>
		/// Reads a field, or a dotted path of fields, from a content item, a dictionary, a name's
		/// resolver, a JSON object or a plain object's property; null when any step is missing.
		/// </summary>
		static object ReadField (object data, string path)
		{
			if (data == null || string.IsNullOrEmpty (path))
				return null;
			object current = data;
			foreach (var name in path.Split ('.')) {
				if (current == null)
					return null;
				var key = name.Trim ();
				if (current is CMSListContent)
					current = ((CMSListContent)current) [key];
				else if (current is IDictionary<string, object>) {
					object value;
					current = ((IDictionary<string, object>)current).TryGetValue (key, out value) ? value : null;
				} else if (current is IDictionary<string, string>) {
					string value;
					current = ((IDictionary<string, string>)current).TryGetValue (key, out value) ? value : null;
				} else if (current is Func<string, object>)
					current = ((Func<string, object>)current) (key);
				else if (current is JObject) {
					var token = ((JObject)current) [key];
					current = token is JValue ? ((JValue)token).Value : token;
				} else {
					var property = current.GetType ().GetProperty (key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.IgnoreCase);
					current = property != null && property.CanRead ? property.GetValue (current, null) : null;
				}
			}
			return current;
		}

		string FieldText (string path)
		{
			var value = ReadField (_DataObject, path);
			return value == null ? string.Empty : Convert.ToString (value, System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Adds a part whose value is computed from the current data object when the text is made.
		/// </summary>
		void AddPart (Func<object, object> getter)
		{
			ProcessPart (new DelegatePartBinding<object> { source = () => _DataObject, getter = getter });
		}

		/// <summary>
		/// Splits the input of a tag at commas; the first piece is the field.
		/// </summary>
		static string[] Arguments (string input, int count)
		{
			return (input ?? string.Empty).Split (new [] { ',' }, count);
		}
		#endregion

		#region Methods

		#region Concat Fields


		/// <summary>
		/// Follows the chain of foreign key relations from the record at the given index, adding
		/// each value reached to the list.
		/// </summary>
		void ConcatFields(List<string> items, CMSListContent current, int index, List<AMForeignKey> relations, List<IAMFilter> filters, string lastField)
		{
			if (current == null)
				return;
			// Records left out by a filter add nothing.
			if (filters != null) {
				foreach (var filter in filters)
					if (filter != null && !filter.IsEmpty && filter.Function != null && !filter.Function (current))
						return;
			}
			// AMForeignKey keeps its columns write-only, so the relations cannot be followed
			// further and the chain ends at this record.
			var value = current [lastField];
			if (value != null)
				items.Add (Convert.ToString (value));
		}

		#endregion

		#region Setup


		void Setup()
		{
			lock (setupLock) {
				if (initialized)
					return;
				parts = new List<IPart> ();
				var text = (_Template ?? string.Empty).Replace (EMPTYTAG, EMPTYTAG_PLACEHOLDER);
				int position = 0;
				while (position < text.Length) {
					int open = text.IndexOf ('{', position);
					int close = open < 0 ? -1 : text.IndexOf ('}', open + 1);
					if (open < 0 || close < 0) {
						ProcessPart (new LiteralPart (text.Substring (position)));
						break;
					}
					if (open > position)
						ProcessPart (new LiteralPart (text.Substring (position, open - position)));
					var tag = text.Substring (open + 1, close - open - 1);
					if (tag.Trim ().Length == 0 || tag.IndexOf ('{') >= 0) {
						// Blank tags and nested braces are text, not tags.
						ProcessPart (new LiteralPart (tag.IndexOf ('{') >= 0 ? text.Substring (open, 1) : text.Substring (open, close - open + 1)));
						position = tag.IndexOf ('{') >= 0 ? open + 1 : close + 1;
						continue;
					}
					ParseTag (tag);
					position = close + 1;
				}
				initialized = true;
			}
		}

		/// <summary>
		/// "{.expr}" is a script binding, "{name:input}" goes to the handler of that name, and any
		/// other tag reads the field of that name.
		/// </summary>
		void ParseTag (string tag)
		{
			if (tag.StartsWith (SCRIPTSCHEME)) {
				ProcessPart (new ScriptBinding (tag.Substring (SCRIPTSCHEME.Length), () => _DataObject));
				return;
			}
			int colon = tag.IndexOf (':');
			Action<string> handler;
			if (colon > 0 && handlers.TryGetValue (tag.Substring (0, colon).Trim ().ToLowerInvariant (), out handler)) {
				handler (tag.Substring (colon + 1));
				return;
			}
			var field = tag.Trim ();
			AddPart (data => ReadField (data, field));
		}

		/// <summary>
		/// Literal text of the template.
		/// </summary>
		class LiteralPart : IPart
		{
			readonly string text;
			public LiteralPart (string text)
			{
				this.text = text;
			}
			public object Value { get { return text; } }
		}

		#endregion

		#region Prepare functions
		void Prepare ()
		{
			handlers = new Dictionary<string, Action<string>> {
				{ "if", IfInputParser },
				{ "ifequal", IfEqualInputParser },
				{ "ifnotequal", IfNotEqualInputParser },
				{ "ifgreaterthan", IfGreaterThanInputParser },
				{ "iflessthan", IfLessThanInputParser },
				{ "repeat", RepeatInputParser },
				{ "cmsid", CmsIdInputParser },
				{ "capitalize", CapitalizeInputParser },
				{ "lowercase", LowercaseInputParser },
				{ "uppercase", UppercaseInputParser },
				{ "replace", ReplaceInputParser },
				{ "optional", OptionalInputParser },
				{ "url", UrlInputParser },
				{ "stripcmscontent", StripCMSContentInputParser },
				{ "data", DataInputParser },
			};
		}

		/// <summary>
		/// Compares a field with a value: as numbers when both parse as numbers, else as text.
		/// </summary>
		int CompareField (string field, string value)
		{
			var text = FieldText (field);
			double left, right;
			if (double.TryParse (text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left)
				&& double.TryParse (value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right))
				return left.CompareTo (right);
			return string.Compare (text, value, StringComparison.Ordinal);
		}

		/// <summary>
		/// "field,value,text": the text when the comparison holds, else nothing.
		/// </summary>
		void AddComparison (string input, Func<int, bool> holds)
		{
			var args = Arguments (input, 3);
			var field = args [0].Trim ();
			var value = args.Length > 1 ? args [1] : string.Empty;
			var text = args.Length > 2 ? args [2] : string.Empty;
			AddPart (data => holds (CompareField (field, value)) ? text : string.Empty);
		}
		#endregion

		#endregion
		/// <summary>
		/// One step in resolving a foreign key; steps chain through NextAction until the final
		/// value field is reached.
		/// </summary>
		class ResolveAction
		{
			AMDataField currentDataField;
			CMSList externalCMSList;
			AMDataField externalDataField;
			AMDataField externalValueField;
			ResolveAction nextAction;

			internal AMDataField CurrentDataField { set{ currentDataField = value; } }
			internal CMSList ExternalCMSList { set{ externalCMSList = value; } }
			internal AMDataField ExternalDataField { set{ externalDataField = value; } }
			internal AMDataField ExternalValueField { set{ externalValueField = value; } }
			internal ResolveAction NextAction { set{ nextAction = value; } }
		}

		#region Input parsers

		void IfInputParser(string input)
		{
			// "field,text": the text when the field has a value that is not false or 0.
			var args = Arguments (input, 2);
			var field = args [0].Trim ();
			var text = args.Length > 1 ? args [1] : null;
			AddPart (data => {
				var value = FieldText (field);
				bool set = value.Length > 0 && value != "0" && !value.Equals ("false", StringComparison.OrdinalIgnoreCase);
				return set ? (text ?? value) : string.Empty;
			});
		}

		void IfEqualInputParser(string input)
		{
			AddComparison (input, c => c == 0);
		}

		void IfNotEqualInputParser(string input)
		{
			AddComparison (input, c => c != 0);
		}

		void IfGreaterThanInputParser(string input)
		{
			AddComparison (input, c => c > 0);
		}

		void IfLessThanInputParser(string input)
		{
			AddComparison (input, c => c < 0);
		}

		void RepeatInputParser(string input)
		{
			// "field,separator": the values of a list field joined by the separator (", " when
			// none is given).
			var args = Arguments (input, 2);
			var field = args [0].Trim ();
			var separator = args.Length > 1 ? args [1] : ", ";
			AddPart (data => {
				var value = ReadField (data, field);
				if (value is string || !(value is System.Collections.IEnumerable))
					return value;
				var items = new List<string> ();
				foreach (var item in (System.Collections.IEnumerable)value)
					if (item != null)
						items.Add (Convert.ToString (item));
				return string.Join (separator, items);
			});
		}

		void CmsIdInputParser(string input)
		{
			// The id field of the content item, or of the content item held by the field.
			var field = (input ?? string.Empty).Trim ();
			AddPart (data => {
				var item = (field.Length == 0 ? data : ReadField (data, field)) as CMSListContent;
				return item != null ? item ["Id"] : null;
			});
		}

		void CapitalizeInputParser(string input)
		{
			var field = input.Trim ();
			AddPart (data => {
				var text = FieldText (field);
				return text.Length == 0 ? text : char.ToUpper (text [0]) + text.Substring (1);
			});
		}

		void LowercaseInputParser(string input)
		{
			var field = input.Trim ();
			AddPart (data => FieldText (field).ToLower ());
		}

		void UppercaseInputParser(string input)
		{
			var field = input.Trim ();
			AddPart (data => FieldText (field).ToUpper ());
		}

		void ReplaceInputParser(string input)
		{
			// "field,old,new"
			var args = Arguments (input, 3);
			var field = args [0].Trim ();
			var oldText = args.Length > 1 ? args [1] : string.Empty;
			var newText = args.Length > 2 ? args [2] : string.Empty;
			AddPart (data => oldText.Length == 0 ? FieldText (field) : FieldText (field).Replace (oldText, newText));
		}

		void OptionalInputParser(string input)
		{
			// "field,prefix": the prefix and the value when the field has a value, else nothing.
			var args = Arguments (input, 2);
			var field = args [0].Trim ();
			var prefix = args.Length > 1 ? args [1] : string.Empty;
			AddPart (data => {
				var text = FieldText (field);
				return text.Length == 0 ? string.Empty : prefix + text;
			});
		}

		void UrlInputParser(string input)
		{
			var field = input.Trim ();
			AddPart (data => Uri.EscapeDataString (FieldText (field)));
		}

		void StripCMSContentInputParser (string input)
		{
			// Drops the markup of rich CMS text and keeps the words.
			var field = input.Trim ();
			AddPart (data => System.Text.RegularExpressions.Regex.Replace (System.Net.WebUtility.HtmlDecode (System.Text.RegularExpressions.Regex.Replace (FieldText (field), "<[^>]*>", " ")), @"\s+", " ").Trim ());
		}

		/// <summary>
		/// Adds a part to the parts list.
		/// </summary>
		/// <param name="part">Part.</param>
		private void ProcessPart(IPart part)
		{
			parts.Add (part);
		}
		#endregion

		#region Types for convert functions

		/// <summary>
		/// Binds a tag to a script expression evaluated against the scope returned by getScope.
		/// </summary>
		class ScriptBinding : IPart
		{
			string script;
			Expression expression;
			Func <object> getScope;

			public ScriptBinding (string script, Func <object> getScope)
			{
				this.script = script;
				this.getScope = getScope;
			}

			#region IPart implementation
			/// <summary>
			/// The path of the script is read against the scope, e.g. ".Owner.Name".
			/// </summary>
			public object Value { get { return ReadField (getScope (), script); } }
			#endregion
		}

		/// <summary>
		/// Reads its value through the getter, applied to whatever the source delegate returns at
		/// read time.
		/// </summary>
		class DelegatePartBinding <TData> : IPart
		{
			public Func <TData> source;
			public Func <TData, object> getter;

			#region IPart implementation
			public object Value { get { return getter (source ()); } }
			#endregion
		}

		/// <summary>
		/// Reads a field from the content record returned by the source when the value is read, so
		/// a later record change is picked up.
		/// </summary>
		class CmsDataFieldPartBinding : IPart
		{
			public Func <CMSListContent> source;
			public Func <CMSListContent, object> getter;

			public CmsDataFieldPartBinding (AMDataField field, Func <CMSListContent> source, Func <CMSListContent, object> getter)
			{
				this.source = source;
				this.getter = getter;
			}

			#region IPart implementation
			public object Value {
				get {
					var record = source ();
					return record == null ? null : getter (record);
				}
			}
			#endregion
		}

		/// <summary>
		/// One piece of the parsed template: either literal text or a binding that yields a value.
		/// </summary>
		internal interface IPart
		{
			object Value { get; }
		}
		#endregion

		/// <summary>
		/// "{data:Field}": the field of the data object as it is stored (a date stays a date).
		/// </summary>
		void DataInputParser (string input)
		{
			var field = input.Trim ();
			AddPart (data => ReadField (data, field));
		}

		/// <summary>
		/// The named properties of the text's look and place ("color", "bgColor", "x", "y", "w", "h").
		/// </summary>
		internal Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

		/// <summary>
		/// The font of the text.
		/// </summary>
		internal StyleFont Font { get; set; } = new StyleFont(null, UIKit.UIFont.SystemFontSize);

		/// <summary>
		/// The colour in the named property (by name or as hex); the fallback when it is absent or not a colour.
		/// </summary>
		internal UIKit.UIColor ParseColorString(string name, UIKit.UIColor fallback = null)
		{
			string color;
			if (!Properties.TryGetValue(name, out color) || color == null)
				return fallback;
			string hex;
			if (LayoutDefinition.ColorMap.TryGetValue(color.Trim(), out hex))
				color = hex;
			return ColorUtility.ColorFromHex(color.Trim()) ?? fallback;
		}
	}
}
