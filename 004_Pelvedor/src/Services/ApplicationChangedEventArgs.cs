/*
 * Carries the application before and after an application change.
 */
using System;

namespace Pelvedor.Services
{
    internal class ApplicationChangedEventArgs : EventArgs
    {
        internal ApplicationInfo OldApplication { get; private set; }

        internal ApplicationInfo NewApplication { get; private set; }

		/// <summary>
		/// Either argument may be null; the constructor stores both without checks.
		/// </summary>
		public ApplicationChangedEventArgs(ApplicationInfo oldApplication, ApplicationInfo newApplication)
		{
			OldApplication = oldApplication;
			NewApplication = newApplication;
		}
    }
}
