/*
 * Holds a parameter's name and type, both write-only, in a partial class.
 */
using System;

namespace Pelvedor.Scripting.Statements
{
    public partial class Parameter
    {
        private string _name;
        private Type _type;

        public string Name {
            set { _name=value; }
        }

        public Type Type {
            set { _type=value; }
        }
    }
}
