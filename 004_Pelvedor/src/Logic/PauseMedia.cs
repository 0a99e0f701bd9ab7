using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.IoC;
using Pelvedor.Services;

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
            var audio = ServiceLocator.Get<IAudioService>();
            if (audio == null)
            {
                LogicEngine.ScriptError("Pause: there is no audio service");
                callback?.Invoke(false);
                return;
            }
            audio.Pause();
            callback?.Invoke(audio.IsPlaying);
        }
    }
}
