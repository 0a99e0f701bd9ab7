using System;

using Pelvedor.LanguageResource;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Decides which &lt;lang&gt; blocks of a logic file are kept: only those in the language the
    /// runtime shows its texts in.
    /// </summary>
    internal static class LogicTranslationHelper
    {
        internal enum LanguageContext
        {
            OtherLanguageContext,
            LogicTranslationContext
        }

        internal static LanguageContext GetLanguageContext(string lang)
        {
            var current = LanguageResources.Localizable.Language ?? "en";
            return string.Equals(lang, current, StringComparison.OrdinalIgnoreCase)
                ? LanguageContext.LogicTranslationContext
                : LanguageContext.OtherLanguageContext;
        }
    }
}
