using System;
using System.Globalization;

namespace Pelvedor
{
    /// <summary>
    /// The layouts' commands that format values: a text cut short with dots, an amount in the
    /// shop's currency.
    /// </summary>
    [Foundation.PreserveAttribute(AllMembers = true)]
    [CommandMethod]
    class FormatCommandMethodLibrary : ICommandMethodLibrary
    {
        public ExposureLevel LevelOfExposure
        {
            get { return ExposureLevel.FullUserAccess; }
        }

        public string Name
        {
            get { return "format"; }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// The text, cut to the length with "..." when longer.
        /// </summary>
        [PelvedorMethod]
        internal string TruncateWithDots(object text, object length)
        {
            var value = Convert.ToString(text, CultureInfo.InvariantCulture) ?? string.Empty;
            var max = Convert.ToInt32(length, CultureInfo.InvariantCulture);
            return value.Length <= max ? value : value.Substring(0, max) + "...";
        }

        /// <summary>
        /// The amount (a number, or text with a dot) in the shop's currency, e.g. € 7,50.
        /// </summary>
        [PelvedorMethod]
        internal string FormatCurrency(object amount)
        {
            var value = amount == null || amount as string == string.Empty ? 0m : Convert.ToDecimal(amount, CultureInfo.InvariantCulture);
            return value.ToString("c", CultureSettings.CurrentCulture);
        }
    }
}
