using Foundation;
using Pelvedor.Expressions;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// The proxy of a map view with the template's settings of the map.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class MapViewProxy : ControlProxy
    {
        public MapViewProxy(object view)
            : base(view)
        {
        }

        public IExpression ZoomLevel { get; set; }
        public IExpression ZoomEnabled { get; set; }
        public IExpression FixedLocation { get; set; }
        public IExpression ShowUserLocation { get; set; }
        public IExpression ShowDetail { get; set; }
    }
}
