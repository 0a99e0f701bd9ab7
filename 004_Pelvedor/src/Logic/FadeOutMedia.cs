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
            WithAudio("FadeOut", callback, audio =>
            {
                if (audio.IsPlaying)
                    audio.Pause();
            });
        }
    }
}
