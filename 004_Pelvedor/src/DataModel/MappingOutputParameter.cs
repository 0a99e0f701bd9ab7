using System;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// Maps an authorization parameter of a service provider (by its id) to the name under which
    /// its value is passed on to the session.
    /// </summary>
    internal class MappingOutputParameter
    {
        internal Guid ExternalParameterId { get; set; }

        internal string InternalName { get; set; }
    }
}
