using System;
using Foundation;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;

namespace Pelvedor.DataModel
{
	[DebuggerDisplay("Prefix: '{Prefix}', Uri: '{Uri}'")]
	class WSNameSpace
	{
        string prefix;
        string uri;
        
        /// <summary>
        /// Write-only; the prefix and uri are kept in fields, and the two-argument constructor sets
        /// both.
        /// </summary>
        internal string Prefix
        {
            set
            {
                prefix = value;
            }
        }

        internal string Uri
        {
            set
            {
                uri = value;
            }
        }
        
		public WSNameSpace()
		{
		}

		public WSNameSpace(string prefix, string uri)
		{
			this.prefix = prefix;
			this.uri = uri;
		}
	}
}
