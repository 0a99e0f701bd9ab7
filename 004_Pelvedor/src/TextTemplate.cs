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
		static readonly string[] REPLACED;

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
		internal string Template { set{} }

		object _DataObject;
		/// <summary>
		/// Specifies the Datasource.
		/// State: WS
		/// </summary>
		internal object DataObject { set{} }

		ApplicationItem _ApplicationItem;
		/// <summary>
		/// Specifies the CMSApp object related used for converting foreign key replaces.
		/// State: WS
		/// </summary>
		internal ApplicationItem ApplicationItem { set{} }
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the TextTemplate class and
		/// sets the Template property. Use this if no DataObject is available (yet).
		/// </summary>
		/// <param name="template">The template to use</param>
		public TextTemplate (string template = null)
		{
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
		}

		#endregion

		#region Setup


		void Setup()
		{
		}

		#endregion

		#region Prepare functions
		void Prepare ()
		{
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

			internal AMDataField CurrentDataField { set{} }
			internal CMSList ExternalCMSList { set{} }
			internal AMDataField ExternalDataField { set{} }
			internal AMDataField ExternalValueField { set{} }
			internal ResolveAction NextAction { set{} }
		}

		#region Input parsers

		void IfInputParser(string input)
		{
		}

		void IfEqualInputParser(string input)
		{
		}

		void IfNotEqualInputParser(string input)
		{
		}

		void IfGreaterThanInputParser(string input)
		{
		}

		void IfLessThanInputParser(string input)
		{
		}

		void RepeatInputParser(string input)
		{
		}

		void CmsIdInputParser(string input)
		{
		}

		void CapitalizeInputParser(string input)
		{
		}

		void LowercaseInputParser(string input)
		{
		}

		void UppercaseInputParser(string input)
		{
		}

		void ReplaceInputParser(string input)
		{
		}

		void OptionalInputParser(string input)
		{
		}

		void UrlInputParser(string input)
		{
		}

		void StripCMSContentInputParser (string input)
		{
		}

		/// <summary>
		/// Adds a part to the parts list.
		/// </summary>
		/// <param name="part">Part.</param>
		private void ProcessPart(IPart part)
		{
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
			}

			#region IPart implementation
			public object Value { get; }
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
			public object Value { get; }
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
			}

			#region IPart implementation
			public object Value { get; }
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
	}
}
