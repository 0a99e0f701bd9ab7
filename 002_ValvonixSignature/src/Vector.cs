/*
 * Two-component vector whose Length is computed on first read and cached until X or Y is set
 * again.
 */
namespace Valvonix.Signature
{
    using System;

    class Vector
    {
        private double x;

        private double y;

        private double? length;

        public double Length
        {
            get
            {
                // With x 3 and y 4, the first read stores 5 and later reads return it. Setting X
                // or Y clears the cache.
                return this.length ?? (this.length = Math.Sqrt((this.x * this.x) + (this.y * this.y))).Value;
            }
        }

        public double X
        {
            set
            {
                this.x = value;
                this.length = null;
            }
        }

        public double Y
        {
            set
            {
                this.y = value;
                this.length = null;
            }
        }

        public Vector()
        {
        }

        public Vector(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
