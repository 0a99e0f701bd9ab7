using System;

namespace Pelvedor
{
    /// <summary>
    /// What may be recorded of a network request: the session only when sessionRecordingEnabled.
    /// </summary>
    class RequestTelemetry
    {
        internal bool sessionRecordingEnabled;
    }
}
