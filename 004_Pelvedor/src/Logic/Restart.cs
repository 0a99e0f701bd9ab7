using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Restarts the media from its beginning.
    /// </summary>
    internal class Restart : Statement
    {
        readonly XElement xml;

        public Restart(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            WithAudio("Restart", callback, audio =>
            {
                audio.Stop();
                audio.Play();
            });
        }
    }
}
