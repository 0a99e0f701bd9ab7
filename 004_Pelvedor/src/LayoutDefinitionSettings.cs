/*
 * Holds the settings read from the root element of a layout template: its version and its maximum
 * width. Every node of one template shares a single instance. The parameterless constructor gives
 * the current version and a MaxWidth of 0.
 */
using System;
using System.Xml.Linq;

namespace Pelvedor
{
    class LayoutDefinitionSettings
    {
        public int Version { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public float MaxWidth { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        /// <summary>
        /// With CurrentVersion at 1, only version 1 is known, so "0" or "2" make this false.
        /// </summary>
        public bool IsKnownVersion { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return Version >= 1 && Version <= CurrentVersion; } }
        /// <summary>
        /// The newest template version this runtime reads.
        /// </summary>
        internal const int CurrentVersion = 1;
        private int version;
        private float maxWidth;
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionSettings()
        {
            Version = CurrentVersion;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionSettings(XElement xml)
            : this()
        {
            // A template without a version attribute is of the current version; a maximum width
            // of 0 means no limit.
            var versionAttribute = xml == null ? null : xml.Attribute("version");
            int parsedVersion;
            // int.TryParse uses the current culture here. A value such as "x" leaves Version at 1.
            if (versionAttribute != null && int.TryParse(versionAttribute.Value, out parsedVersion))
                Version = parsedVersion;
            // XML attribute names are case-sensitive, so both spellings are tried, and "maxwidth"
            // wins when both are present.
            var maxWidthAttribute = xml == null ? null : (xml.Attribute("maxwidth") ?? xml.Attribute("maxWidth"));
            float parsedWidth;
            // The invariant culture reads "320.5" the same way on any device locale. An unreadable
            // value leaves MaxWidth at 0.
            if (maxWidthAttribute != null && float.TryParse(maxWidthAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsedWidth))
                MaxWidth = parsedWidth;
        }
    }
}
