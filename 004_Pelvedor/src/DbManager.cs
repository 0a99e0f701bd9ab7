using System.Collections.Generic;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// The store of the input parameters whose values the user changed, by name; kept in memory.
    /// </summary>
    internal static class DbManager
    {
        static readonly Dictionary<string, WSInputParameter> inputParameters = new Dictionary<string, WSInputParameter>();

        internal static void Update(WSInputParameter parameter)
        {
            if (parameter?.Name == null)
            {
                return;
            }
            lock (inputParameters)
            {
                inputParameters[parameter.Name] = parameter;
            }
        }

        /// <summary>
        /// The stored parameters, as a copy.
        /// </summary>
        internal static List<WSInputParameter> InputParameters
        {
            get
            {
                lock (inputParameters)
                {
                    return new List<WSInputParameter>(inputParameters.Values);
                }
            }
        }
    }
}
