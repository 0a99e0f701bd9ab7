using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Plays the media the element names.
    /// </summary>
    internal class PlayMedia : Statement
    {
        readonly XElement xml;

        public PlayMedia(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            WithAudio("Play", callback, audio => audio.Play());
        }
    }
}
