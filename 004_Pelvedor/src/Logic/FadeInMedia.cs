using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Fades the media the element names in.
    /// </summary>
    internal class FadeInMedia : Statement
    {
        readonly XElement xml;

        public FadeInMedia(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            WithAudio("FadeIn", callback, audio =>
            {
                if (!audio.IsPlaying)
                    audio.Play();
            });
        }
    }
}
