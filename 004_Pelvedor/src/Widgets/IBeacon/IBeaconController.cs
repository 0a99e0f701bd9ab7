/*
 * Registers the IBeacon widget as a data-list screen whose hooks are empty. Setup calls
 * StartMonitoringBeaconChanges, which does nothing here, and the selection, update, appear and
 * disappear methods have empty bodies.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;

namespace Pelvedor.Widgets.IBeacon
{
    [Widget ("IBeacon")]
    [PelvedorID ("85EDF2F0-C061-4079-AE52-67C19DF2AF91")]
    [Preserve (AllMembers = true)]
    class IBeaconController : DLController
    {
        #region Overrides of DLController

        protected override void AMSetupControls()
        {
            StartMonitoringBeaconChanges();
        }

        /// <summary>
        /// Overridden empty so tapping a row opens nothing.
        /// </summary>
        protected override void HandleItemSelected(CMSListContent selectedItem)
        {
        }

        #endregion //Overrides of DLController

        protected virtual void StartMonitoringBeaconChanges()
        {
        }

        void HandleOnUpdated(object sender, EventArgs e)
        {
        }

        protected virtual void StopMonitoringBeaconChanges()
        {
        }

        public IBeaconController()
            : base()
        { }

        public IBeaconController(nint ptr)
            : base(ptr)
        { }

        public override void ViewDidAppear(bool animated)
        {
        }

        public override void ViewDidDisappear(bool animated)
        {
        }
    }
}
