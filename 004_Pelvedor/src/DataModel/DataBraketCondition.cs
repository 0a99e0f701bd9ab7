using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// A bracket of conditions that a row passes when it passes all of them.
    /// </summary>
    internal class DataBraketCondition : IDataCondition
    {
        internal List<IDataCondition> Conditions { get; set; } = new List<IDataCondition>();

        public bool Matches(CMSListContent row)
        {
            return Conditions.All(condition => condition.Matches(row));
        }
    }
}
