using System;
using System.Xml.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Holds the version and maximum width read from a layout definition's XML settings.
    /// </summary>
    class LayoutDefinitionSettings
    {
        public int Version { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public float MaxWidth { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        /// <summary>
        /// Tells whether Version is one this runtime can handle.
        /// </summary>
        public bool IsKnownVersion { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        private int version;
        private float maxWidth;
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionSettings()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionSettings(XElement xml)
        {
        }
    }
}
