using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Takes a picture for the current location.
    /// </summary>
    internal class TakePictureForLocation : Statement
    {
        readonly XElement xml;

        public TakePictureForLocation(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The TakePictureForLocation statement is not written yet.");
        }
    }
}
