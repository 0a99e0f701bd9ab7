/*
 * Carries the drawing number for an update together with two flags, all set once at construction
 * and read-only afterwards.
 */
namespace Pelvedor
{
    internal class UpdateArguments
    {
        internal string DrawingNumber { get; private set; }

        internal bool ForceFullUpdate { get; private set; }

        internal bool ShouldAutoRestart { get; private set; }

        /// <summary>
        /// Leaves ForceFullUpdate and ShouldAutoRestart false.
        /// </summary>
        public UpdateArguments(string drawingNumber)
        {
            this.DrawingNumber = drawingNumber;
        }

        public UpdateArguments(string drawingNumber, bool forceFullUpdate, bool shouldAutoRestart)
        {
            this.DrawingNumber = drawingNumber;
            this.ForceFullUpdate = forceFullUpdate;
            this.ShouldAutoRestart = shouldAutoRestart;
        }
    }
}
