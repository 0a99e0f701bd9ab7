using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.IoC;
using Pelvedor.Services;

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
            var audio = ServiceLocator.Get<IAudioService>();
            if (audio == null)
            {
                LogicEngine.ScriptError("FadeIn: there is no audio service");
                callback?.Invoke(false);
                return;
            }
            if (!audio.IsPlaying)
                audio.Play();
            callback?.Invoke(audio.IsPlaying);
        }
    }
}
