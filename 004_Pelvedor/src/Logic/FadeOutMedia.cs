using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Fades the media the element names out.
    /// </summary>
    internal class FadeOutMedia : Statement
    {
        readonly XElement xml;

        public FadeOutMedia(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The FadeOutMedia statement is not written yet.");
        }
    }
}
