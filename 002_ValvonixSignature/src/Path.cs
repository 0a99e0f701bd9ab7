/*
 * Records a signature as a list of finished strokes, each a list of points, while drawing every
 * incoming point into an IPath and growing a bounding box. OnTouch sends Down, Move and Up events
 * through TouchStart, which opens a stroke on its first call and appends points, and TouchEnd,
 * which appends the release point, files the stroke and resets the open stroke to null. A Move
 * needs a stroke already opened by a Down, since it reads the open stroke's count. Finished
 * strokes round-trip through Base64 text, and Replay redraws them as straight segments. NonEmpty
 * is raised after the first accepted event and again only after Clear.
 */
namespace Valvonix.Signature
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Mutable coordinate pair; strokes hold these by reference, so Clone is used where a separate
    /// instance is needed.
    /// </summary>
    class Point
    {
        public nfloat X;
        public nfloat Y;

        public Point (nfloat x, nfloat y)
        {
            X = x;
            Y = y;
        }

        public Point Clone ()
        {
            return new Point (X, Y);
        }
    }

    class SignatureBase
    {
        /// <summary>
        /// Only finished strokes live here; the stroke being drawn stays in the stroke field until
        /// TouchEnd adds it.
        /// </summary>
        readonly List<List<Point>> strokes = new List<List<Point>> ();
        /// <summary>
        /// Clear sets these inverted, left and top at MaxValue and right and bottom at MinValue, so
        /// the first UpdateBounds sets all four and right &lt; left means nothing was recorded.
        /// </summary>
        nfloat leftBound;
        nfloat topBound;
        nfloat rightBound;
        nfloat bottomBound;
        List<Point> stroke;
        Point prevMidx;
        Point prevMidx2;
        /// <summary>
        /// Reset by Clear, so NonEmpty can fire once more after each clear.
        /// </summary>
        bool nonEmptyFired = false;
        nfloat strokeWidth;
        nfloat touchTolerance;

        /// <summary>
        /// Besides the stored width, this sets the spacing unit for gap points in TouchStart and
        /// the dot radius in TouchEnd.
        /// </summary>
        public nfloat StrokeWidth
        {
            set
            {
                strokeWidth = value;
            }
        }

        public nfloat TouchTolerance
        {
            set
            {
                touchTolerance = value;
            }
        }

        public SignatureBase (nfloat strokeWidth)
        {
            this.strokeWidth = strokeWidth;
            // Clear gives a new instance its inverted bounds and empty stroke state.
            Clear ();
        }

        public void Clear ()
        {
            leftBound = nfloat.MaxValue;
            topBound = nfloat.MaxValue;
            rightBound = nfloat.MinValue;
            bottomBound = nfloat.MinValue;
            strokes.Clear ();
            stroke = null;
            nonEmptyFired = false;
        }

        public void ComputeBounds (out nfloat left, out nfloat top, out nfloat right, out nfloat bottom)
        {
            left = leftBound;
            top = topBound;
            right = rightBound;
            bottom = bottomBound;
        }

        void FireNonEmpty ()
        {
            var nonEmpty = NonEmpty;
            if (nonEmpty != null)
                nonEmpty (this, EventArgs.Empty);
        }

        /// <summary>
        /// Everything is parsed into a local list before Clear runs, so if the Base64 or a number
        /// fails to parse, the exception leaves the current strokes and bounds untouched. Carriage
        /// returns are dropped, blank lines are skipped, and points may be separated by several
        /// spaces; "10,20 30,40" becomes one stroke of two points. Any open stroke is discarded,
        /// and NonEmpty is not raised.
        /// </summary>
        public void LoadAsBase64 (string data)
        {
            var strokes = new List<List<Point>> ();
            foreach (var line in Encoding.UTF8.GetString (Convert.FromBase64String (data)).Replace ("\r", "").Split ('\n')) {
                if (!string.IsNullOrWhiteSpace (line)) {
                    var stroke = line.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select (p => p.Split (',')).Select (p => new Point (nfloat.Parse (p [0], CultureInfo.InvariantCulture), nfloat.Parse (p [1], CultureInfo.InvariantCulture))).ToList ();
                    if (stroke.Count > 0)
                        strokes.Add (stroke);
                }
            }
            Clear ();
            foreach (var stroke in strokes)
                foreach (var point in stroke)
                    UpdateBounds (point);
            this.strokes.AddRange (strokes);
        }

        /// <summary>
        /// The finished strokes as LoadAsBase64 reads them: UTF-8 text in Base64, one line a stroke
        /// of "x,y" points separated by spaces; reduceSpace writes whole points only.
        /// </summary>
        public string SaveAsBase64 (bool reduceSpace)
        {
            // With "0" a coordinate of 12.6 is written as "13"; with "R" it is written as "12.6"
            // so it parses back to the same value. The open stroke is not included.
            var format = reduceSpace ? "0" : "R";
            return Convert.ToBase64String (Encoding.UTF8.GetBytes (string.Join ("\n", strokes.Select (stroke => string.Join (" ", stroke.Select (point => point.X.ToString (format, CultureInfo.InvariantCulture) + "," + point.Y.ToString (format, CultureInfo.InvariantCulture)))))));
        }

        public void OnTouch (ITouchEvent te, IPath path2)
        {
            // An event with a negative or infinite coordinate is dropped entirely, so even an Up
            // there leaves the current stroke open.
            if (te.X < 0
                || te.Y < 0
                || nfloat.IsInfinity (te.X)
                || nfloat.IsInfinity (te.Y))
                return;

            int recoverHistorySize;

            switch (te.Action) {
                case TouchAction.Down:
                    TouchStart (path2, te.X, te.Y);
                    break;
                case TouchAction.Move:
                    // Holds the stroke's point count before this event. Each removal of an older
                    // point lowers it by two, so for a stroke of 5 points and two history points
                    // the list ends with 4 points, while the path still received a line to every
                    // history point.
                    recoverHistorySize = stroke.Count;
                    foreach (var point in te.TouchHistory) {
                        TouchStart (path2, point.X, point.Y);
                        // Delete last point, since we need it for curve extrapolations
                        if (stroke.Count > 2) {
                            stroke.RemoveAt (stroke.Count - 1);

                            // While the current position has to be persistent
                            if (recoverHistorySize-- > 0) {
                                stroke.RemoveAt (stroke.Count - 1);
                                --recoverHistorySize;
                            }
                        }
                    }
                    TouchStart (path2, te.X, te.Y);
                    break;
                case TouchAction.Up:
                    TouchStart (path2, te.X, te.Y);
                    // Since we need to modify last point, create a new one
                    if (stroke.Count > 0) {
                        // The clone has the same coordinates but is a new instance. TouchEnd then
                        // appends the release point again, so an Up stores that point twice.
                        var last = stroke.Last ().Clone ();
                        stroke.RemoveAt (stroke.Count - 1);
                        stroke.Add (last);
                    }

                    TouchEnd (path2, te.X, te.Y);
                    break;
            }

            // Fires on the first accepted event of any action, not when a stroke is finished.
            if (!nonEmptyFired) {
                nonEmptyFired = true;
                FireNonEmpty ();
            }
        }

        /// <summary>
        /// Each stroke starts with MoveTo and then a LineTo to every point, including a zero-length
        /// one to the first. Strokes loaded or saved with bridging points from TouchStart therefore
        /// draw the gap to the previous stroke as a line.
        /// </summary>
        public void Replay (IPath path)
        {
            foreach (var stroke in strokes) {
                var first = true;
                foreach (var point in stroke) {
                    if (first) {
                        path.MoveTo (point.X, point.Y);
                        first = false;
                    }
                    path.LineTo (point.X, point.Y);
                }
            }
        }

        void TouchEnd (IPath path2, nfloat x, nfloat y)
        {
            UpdateBounds (new Point (x, y));
            // A stroke holding a single point is drawn as a circle of radius strokeWidth with a
            // short diagonal tick. With width 3, the offset d is 0.6 and the tick runs from
            // (x+0.6, y+0.6) to (x-0.6, y-0.6).
            if (stroke.Count == 1) {
                var d = (nfloat)(strokeWidth * 0.2);
                path2.AddCircle (x, y, strokeWidth);
                path2.MoveTo (x + d, y + d);
                path2.LineTo (x - d, y - d);
                path2.MoveTo (x, y);
            }
            // TouchEnd makes the only redraw request in this class.
            path2.RefreshView ();
            stroke.Add (new Point (x, y));
            strokes.Add (stroke);
            // Setting the stroke to null makes the next TouchStart use MoveTo and begin a new
            // list.
            stroke = null;
        }

        void TouchStart (IPath path2, nfloat x, nfloat y)
        {
            UpdateBounds (new Point (x, y));
            // A new stroke starts with MoveTo, so on the path it is not joined to the previous
            // stroke.
            if (stroke == null) path2.MoveTo (x, y); else path2.LineTo (x, y);

            prevMidx = new Point (x, y);
            prevMidx2 = prevMidx;

            if (stroke == null) {
                stroke = new List<Point> ();

                double halfWidth = strokeWidth;
                Point last = null;

                // Searches backwards for the last point of the most recent non-empty finished
                // stroke.
                var i = strokes.Count;
                while (i-- > 0) {
                    var s = strokes [i];
                    if (s.Count > 0) {
                        last = s [s.Count - 1];
                        break;
                    }
                }

                if (last != null) {
                    Vector current = new Vector {
                        X = x - last.X,
                        Y = y - last.Y
                    };

                    // Beyond one stroke width, evenly spaced points are stored in the new list
                    // between that last point and the start. They are not drawn and not added to
                    // the bounds. count = (int)(length / width * 2), so a distance of 4 with width
                    // 3 gives count 2 and one midpoint.
                    if (current.Length > halfWidth) {
                        int j, count = (int)(current.Length / halfWidth * 2);
                        for (j = 1; j != count; ++j) {
                            double currentLength = current.Length;
                            double itemLength = halfWidth * j * 2.0;
                            // diviser is j / count: with distance 30 and width 3, j = 1 gives
                            // 0.05, so every point lies between the last point and x.
                            double diviser = (double)j / count;
                            double reverse = 1 - diviser;

                            stroke.Add (new Point (
                                (nfloat)(last.X * reverse + x * diviser),
                                (nfloat)(last.Y * reverse + y * diviser)));
                        }
                    }
                }
            }
            stroke.Add (new Point (x, y));
        }

        void UpdateBounds (Point point)
        {
            // Only points passed to TouchStart, TouchEnd or LoadAsBase64 reach this, so bridging
            // points never widen the box.
            leftBound = NMath.Min (leftBound, point.X);
            topBound = NMath.Min (topBound, point.Y);
            rightBound = NMath.Max (rightBound, point.X);
            bottomBound = NMath.Max (bottomBound, point.Y);
        }

        public event EventHandler<EventArgs> NonEmpty;
    }
}
