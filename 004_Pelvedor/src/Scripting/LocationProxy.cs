using Foundation;
using Pelvedor.Expressions;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// The proxy of a location control: whether it can be edited and how its coordinates are
    /// separated.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class LocationProxy : ControlProxy
    {
        public LocationProxy(object view)
            : base(view)
        {
        }

        /// <summary>
        /// "ReadOnly" or "Edit".
        /// </summary>
        public IExpression ControlMode { get; set; }
        public IExpression Separator { get; set; }
    }
}
