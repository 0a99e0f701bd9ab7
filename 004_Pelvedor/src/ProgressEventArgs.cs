/*
 * Carries a progress percentage with an optional message.
 */
using System;

namespace Pelvedor
{
	internal class ProgressEventArgs : EventArgs
	{
		public int Percentage { get; set; }
		public string Message { get; set; }
	}
}
