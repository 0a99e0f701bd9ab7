/*
 * A named symbol and the base of FunctionSymbol; Name reads the public _name field.
 */
namespace Pelvedor.Scripting.Internals
{
    public class Symbol
    {
        public string _name;

        public Symbol(string name)
        {
            _name=name;
        }

        public string Name {
            get { return _name; }
        }
    }

}
