using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Pauses the media the element names.
    /// </summary>
    internal class PauseMedia : Statement
    {
        readonly XElement xml;

        public PauseMedia(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            WithAudio("Pause", callback, audio => audio.Pause());
        }
    }
}
