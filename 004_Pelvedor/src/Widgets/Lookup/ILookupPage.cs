using System;

namespace Pelvedor.Widgets.Lookup
{
    /// <summary>
    /// A page where a value is looked up; ResultChosen reports the value picked there.
    /// </summary>
    interface ILookupPage
    {
        event Action<LookupResult> ResultChosen;
    }
}
