using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Raised when a remote control event (play, pause, next...) reaches a screen.
    /// </summary>
    delegate void RemoteControlReceivedEventHandler(object sender, UIEvent theEvent);
}
