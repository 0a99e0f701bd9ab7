using System;

namespace Pelvedor
{
	internal static class FloatExtensions
	{
		/// <summary>
		/// The angle in degrees as radians: 180 gives pi.
		/// </summary>
		internal static float ToRad(this float degrees)
		{
			return (float)(degrees * Math.PI / 180.0);
		}
	}
}
