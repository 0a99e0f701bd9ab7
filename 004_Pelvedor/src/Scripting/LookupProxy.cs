using Foundation;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// The proxy of a lookup field; its choices are the template's options.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class LookupProxy : ControlProxy
    {
        public LookupProxy(object view)
            : base(view)
        {
        }
    }
}
