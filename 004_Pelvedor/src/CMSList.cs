using System.Collections.Generic;
using System.Reflection;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Non generic version of CMSList.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay(@"CMS List: {Name}", Name = @"{Name}")]
	[Foundation.Preserve(AllMembers = true)]
	internal class CMSList : CMSList<CMSListContent>
	{
		/// <summary>
		/// The application item name under which lists filled by a web service are cached (the
		/// "Webservice" widget).
		/// </summary>
		internal const string WebserviceName = "Webservice";

		public CMSList()
		{
		}

		/// <summary>
		/// The passed applicationItem is not stored, so this behaves the same as the parameterless
		/// constructor.
		/// </summary>
		public CMSList(ApplicationItem applicationItem)
		{
		}

		[Obfuscation(Exclude = true)]
		public new CMSListContent First { get; }

		[Obfuscation(Exclude = true)]
		public new CMSListContent Last { get; }
	}
}
