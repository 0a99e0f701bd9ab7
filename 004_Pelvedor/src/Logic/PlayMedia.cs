using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.IoC;
using Pelvedor.Services;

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
            var audio = ServiceLocator.Get<IAudioService>();
            if (audio == null)
            {
                LogicEngine.ScriptError("Play: there is no audio service");
                callback?.Invoke(false);
                return;
            }
            audio.Play();
            callback?.Invoke(audio.IsPlaying);
        }
    }
}
