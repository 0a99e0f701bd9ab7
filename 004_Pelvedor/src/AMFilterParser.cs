/*
 * Holds the list definition that a filter text is parsed against, together with a token reader
 * over that text. TokenReader keeps the text and a read position. It also holds the operator
 * characters and a table mapping operator symbols to comparison operators. When it reports an
 * error, it works out the span of the token at the current position.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// AMFilterParser.
    /// Dynamic Binder for AMFilter and AMRelationFilters
    /// </summary>
    internal class AMFilterParser
    {
        CMSList definition;

        public AMFilterParser (CMSList definition)
        {
            this.definition = definition;
        }

        public class TokenReader
        {
            /// <summary>
            /// The space character together with every operator character.
            /// </summary>
            static char[] WhiteSpace;
            static Dictionary<string,AMFilter.Operator> StringToOpp;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static TokenReader()
            {
                WhiteSpace = new[] {
                    ' ', '!', '+', '-', '*', '/', '<', '>', '='
                };

                // Both the one- and two-character forms are keys, so "<=" maps to SmallerOrEqual
                // while "<" alone maps to Smaller; "!" maps to NotEquals.
                StringToOpp = new Dictionary<string, AMFilter.Operator>() {
                    {
                        "<", AMFilter.Operator.Smaller
                    },
                    {
                        ">", AMFilter.Operator.Greater
                    },
                    {
                        "=", AMFilter.Operator.Equals
                    },
                    {
                        "!", AMFilter.Operator.NotEquals
                    },
                    {
                        "<=", AMFilter.Operator.SmallerOrEqual
                    },
                    {
                        ">=", AMFilter.Operator.GreaterOrEqual
                    }
                };
            }

            public string data;
            /// <summary>
            /// The read position in data, starting at 0.
            /// </summary>
            public int index;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public TokenReader(string data)
            {
                this.data = data;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void RaiseError(string error, params object [] obj)
            {
                // The span runs from the read position to the next space. Example: data "Name=abc
                // def" with index 5 finds the space at 8, so end is 8 and the length is 3. With no
                // space after the position, IndexOf gives -1 and the length becomes 0. index must
                // lie within data, or IndexOf throws.
                var index = this.data.IndexOf(" ", this.index);
                var end = Math.Min(index, this.data.Length - 1);
                var ran = Math.Max(0, end - this.index);
                var formatherError = String.Format(error, obj);
            }
        }
    }
}
