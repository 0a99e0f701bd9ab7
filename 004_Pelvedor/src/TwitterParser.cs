using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Reads a timeline answer of the Twitter API (a JSON array of statuses).
    /// </summary>
    internal class TwitterParser
    {
        readonly string input;

        internal TwitterParser(string input)
        {
            this.input = input;
        }

        /// <summary>
        /// The tweets of the answer; an empty list with parseError set when it holds none.
        /// </summary>
        internal List<Tweet> Parse(out bool parseError)
        {
            parseError = false;
            try
            {
                return JArray.Parse(input).ToObject<List<Tweet>>();
            }
            catch (Exception ex)
            {
                Log.Debug("Twitter timeline not read: {0}", ex.Message);
                parseError = true;
                return new List<Tweet>();
            }
        }
    }
}
