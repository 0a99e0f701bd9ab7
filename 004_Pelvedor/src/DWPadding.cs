using System;

namespace Pelvedor
{
    /// <summary>
    /// Edge insets in points, ordered like CSS shorthand in the constructors: top, right, bottom,
    /// left.
    /// </summary>
    public class DWPadding
    {
        #region Properties

        public nfloat Top { get; set; }
        public nfloat Left { get; set; }
        public nfloat Right { get; set; }
        public nfloat Bottom { get; set; }

        /// <summary>
        /// Sets all four sides; reads the smallest of them.
        /// </summary>
        public nfloat All
        {
            get { return (nfloat)Math.Min(Math.Min((double)Top, (double)Bottom), Math.Min((double)Left, (double)Right)); }
            set
            {
                SetAll(value);
                Changed(value);
            }
        }

        /// <summary>
        /// Sets left and right; reads the smaller of the two.
        /// </summary>
        public nfloat Horizontal
        {
            get { return (nfloat)Math.Min((double)Left, (double)Right); }
            set
            {
                this.Left = value;
                this.Right = value;
                Changed(value);
            }
        }

        /// <summary>
        /// Sets top and bottom; reads the smaller of the two.
        /// </summary>
        public nfloat Vertical
        {
            get { return (nfloat)Math.Min((double)Top, (double)Bottom); }
            set
            {
                this.Top = value;
                this.Bottom = value;
                Changed(value);
            }
        }

        #endregion

        private Action<DWPadding, nfloat> listener;

        /// <summary>
        /// The listener is called with this padding and the new value after All, Horizontal or
        /// Vertical is set; a new listener replaces the old one.
        /// </summary>
        internal void setListener(Action<DWPadding, nfloat> listener)
        {
            this.listener = listener;
        }

        private void Changed(nfloat value)
        {
            var handler = listener;
            if (handler != null)
                handler(this, value);
        }

        /// <summary>
        /// A copy of the four sides without the listener.
        /// </summary>
        internal DWPadding Copy()
        {
            return new DWPadding(this);
        }

        /// <summary>
        /// Builds a new instance on every read, so callers may change the result without affecting
        /// others.
        /// </summary>
        static internal DWPadding Zero
        {
            get
            {
                var instance = new DWPadding();
                instance.SetAll(0);
                return instance;
            }
        }

        #region Constructor

        /// <summary>
        /// Copies the four values; a null argument throws.
        /// </summary>
        public DWPadding(DWPadding value)
        {
            this.Top = value.Top;
            this.Left = value.Left;
            this.Right = value.Right;
            this.Bottom = value.Bottom;
        }

        public DWPadding() { }

        /// <summary>
        /// The horizontal padding left and right, the vertical one at top and bottom.
        /// </summary>
        public DWPadding(float horizontal, float vertical) : this(vertical, horizontal, vertical, horizontal)
        {
        }

        public DWPadding(nfloat all)
        {
            SetAll(all);
        }

        public DWPadding(nfloat top, nfloat right, nfloat bottom, nfloat left)
        {
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
            this.Left = left;
        }

        /// <summary>
        /// Narrows each double to float before it widens to nfloat, so precision beyond float is
        /// lost.
        /// </summary>
        public DWPadding(double top, double right, double bottom, double left)
        {
            this.Top = (float)top;
            this.Right = (float)right;
            this.Bottom = (float)bottom;
            this.Left = (float)left;
        }

        /// <summary>
        /// Parses with an identity conversion, then copies the result because a constructor cannot
        /// assign this.
        /// </summary>
        public DWPadding(string value)
        {
            Func<int, nfloat> conversion = (number) =>
            {
                double tmp = number;
                return (nfloat)tmp;
            };
            var temp = new DWPadding(value, conversion);
            this.Top = temp.Top;
            this.Left = temp.Left;
            this.Right = temp.Right;
            this.Bottom = temp.Bottom;
        }

        /// <summary>
        /// Comma list in CSS shorthand: "8" sets all four sides, "4,10" gives top/bottom 4 and
        /// left/right 10, "1,2,3,4" gives top 1, right 2, bottom 3, left 4.
        /// </summary>
        public DWPadding(string value, Func<int, nfloat> conversion)
        {
            // A null value throws here; a non-numeric part throws FormatException from
            // Int32.Parse.
            var margin = value.Split(',');
            switch (margin.Length)
            {

                case 1:
                    this.Top = conversion(Int32.Parse(margin[0]));
                    this.Left = conversion(Int32.Parse(margin[0]));
                    this.Right = conversion(Int32.Parse(margin[0]));
                    this.Bottom = conversion(Int32.Parse(margin[0]));
                    break;
                case 2:
                    this.Top = conversion(Int32.Parse(margin[0]));
                    this.Left = conversion(Int32.Parse(margin[1]));
                    this.Right = conversion(Int32.Parse(margin[1]));
                    this.Bottom = conversion(Int32.Parse(margin[0]));
                    break;
                case 4:
                    this.Top = conversion(Int32.Parse(margin[0]));
                    this.Right = conversion(Int32.Parse(margin[1]));
                    this.Bottom = conversion(Int32.Parse(margin[2]));
                    this.Left = conversion(Int32.Parse(margin[3]));
                    break;
                // Three parts or more than four fall back to 5 on every side instead of throwing.
                default:
                    this.SetAll(5);
                    break;
            }
        }

        #endregion

        private void SetAll(nfloat value)
        {
            this.Top = value;
            this.Left = value;
            this.Right = value;
            this.Bottom = value;
        }
    }
}
