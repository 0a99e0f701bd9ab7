using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Restarts the application.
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
            var audio = ServiceLocator.Get<IAudioService>();
            if (audio == null)
            {
                LogicEngine.ScriptError("Restart: there is no audio service");
                callback?.Invoke(false);
                return;
            }
            audio.Stop();
            audio.Play();
            callback?.Invoke(audio.IsPlaying);
        }
    }
}
