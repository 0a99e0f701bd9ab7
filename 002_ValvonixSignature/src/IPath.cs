/*
 * Drawing surface that touch handling writes into: moves, lines, quadratic curves, circles and
 * redraw requests.
 */
using System;

namespace Valvonix.Signature
{
    internal interface IPath
    {
        bool IsEmpty { get; }

        void AddCircle(nfloat x, nfloat y, nfloat p);

        void LineTo(nfloat f, nfloat f1);

        void MoveTo(nfloat x, nfloat y);

        void QuadTo(nfloat xControl, nfloat yControl, nfloat x, nfloat y);

        void RefreshView();
    }
}
