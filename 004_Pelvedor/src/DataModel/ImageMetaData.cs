using Foundation;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.DataModel
{
    [DebuggerDisplay("ImageMetaData[{Id}]{CanChangeColor}")]
	[Preserve(AllMembers = true)]
	class ImageMetaData : AMObject
	{
        bool canChangeColor;
        
        /// <summary>
        /// Write-only; the value is kept in a field.
        /// </summary>
        public bool CanChangeColor
		{
			set
			{
                canChangeColor = value;
			}
		}
	}
}
