// Stand-in of the iOS SDK: a 3D transform matrix.
using System;

namespace CoreAnimation
{
	public struct CATransform3D
	{
		public nfloat m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44;

		public static readonly CATransform3D Identity = new CATransform3D { m11 = 1, m22 = 1, m33 = 1, m44 = 1 };

		public bool IsIdentity => Equals (Identity);

		public static CATransform3D MakeScale (nfloat sx, nfloat sy, nfloat sz) => new CATransform3D { m11 = sx, m22 = sy, m33 = sz, m44 = 1 };
		public static CATransform3D MakeRotation (nfloat angle, nfloat x, nfloat y, nfloat z)
		{
			double len = Math.Sqrt ((double) x * x + (double) y * y + (double) z * z);
			if (len == 0)
				return Identity;
			double ax = x / len, ay = y / len, az = z / len, c = Math.Cos (angle), s = Math.Sin (angle), t = 1 - c;
			return new CATransform3D {
				m11 = (nfloat) (t * ax * ax + c), m12 = (nfloat) (t * ax * ay + az * s), m13 = (nfloat) (t * ax * az - ay * s),
				m21 = (nfloat) (t * ax * ay - az * s), m22 = (nfloat) (t * ay * ay + c), m23 = (nfloat) (t * ay * az + ax * s),
				m31 = (nfloat) (t * ax * az + ay * s), m32 = (nfloat) (t * ay * az - ax * s), m33 = (nfloat) (t * az * az + c), m44 = 1
			};
		}
		public static CATransform3D MakeTranslation (nfloat tx, nfloat ty, nfloat tz) => new CATransform3D { m11 = 1, m22 = 1, m33 = 1, m44 = 1, m41 = tx, m42 = ty, m43 = tz };
	}
}
