/*
 * An exception that carries a message together with the drawing number passed to its constructor.
 */
using System;

namespace Pelvedor {
	internal class RestartException : Exception {
		private string drawingNumber;

		internal string DrawingNumber {
			set { drawingNumber = value; }
		}

		public RestartException (string message, string drawingNo) : base (message) {
			DrawingNumber = drawingNo;
		}
	}
}
