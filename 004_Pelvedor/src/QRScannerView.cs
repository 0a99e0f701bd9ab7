/*
 * Hosts a ZXing scanner view with a QRScanOverlay on top and turns its results into callbacks on
 * the main thread. Setup adds barcode formats to shared static options and builds the scanner from
 * per-view options when set, and from the shared ones otherwise. StartScanning delivers a single
 * result and then tears the view down. StartScanner keeps delivering until StopScanner. After a
 * teardown the scanner is null, so Restart rebuilds it before scanning again.
 */
using System;
using System.Linq;

using CoreGraphics;
using UIKit;
using ZXing.Mobile;

namespace Pelvedor
{
    class QRScannerView : UIView
    {
        private ZXingScannerView scanner;
        private QRScanOverlay overlayView;
        private string laserImgUrl;
        private bool startedScanning;
        private MobileBarcodeScanningOptions scanningOptions;

        internal MobileBarcodeScanningOptions ScanningOptions
        {
            set
            {
                // Options set later reach the live scanner; during construction this field is
                // still null, so the first scanner uses the shared options.
                scanningOptions = value;
                if (scanner != null)
                {
                    scanner.ScanningOptions = scanningOptions;
                }
            }
        }

        public QRScannerView(CGRect frame)
            : base(frame)
        {
            Setup(frame);
        }

        public QRScannerView(CGRect frame,
                             string laserImgUrl)
            : base(frame)
        {
            this.laserImgUrl = laserImgUrl;
            Setup(frame);
        }

        public QRScannerView(IntPtr ptr)
            : base(ptr)
        {
            Setup(CGRect.Empty);
        }

        private void Setup(CGRect frame)
        {
            // Each Setup call appends these formats to the shared list again, so repeats build up
            // across views and restarts.
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.CODABAR);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.All_1D);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.EAN_8);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.UPC_A);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.UPC_E);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.CODE_128);
            CustomizedOptions.PossibleFormats.Add(ZXing.BarcodeFormat.CODE_93);
            CustomizedOptions.UseFrontCameraIfAvailable = false;
            // Frames are analyzed at most every 250 ms, with the back camera and without
            // auto-rotation.
            CustomizedOptions.DelayBetweenAnalyzingFrames = 250;
            CustomizedOptions.AutoRotate = false;

            this.scanner = new ZXingScannerView(frame,
                                                scanningOptions ?? CustomizedOptions)
                           {
                               CenterVertically = true,
                               Frame = new CGRect(0,
                                                  0,
                                                  frame.Width,
                                                  frame.Height)
                           };
            this.AddSubview(scanner);

            // The overlay has a fixed size of 400x200 at the origin and is not sized to this view.
            this.overlayView = new QRScanOverlay(new CGRect(CGPoint.Empty,
                                                            new CGSize(400,
                                                                       200)));


            if (!string.IsNullOrEmpty(laserImgUrl))
            {
                this.overlayView.LaserImgUrl = laserImgUrl;
            }

            this.AddSubview(overlayView);
        }

        internal void StartScanning(Action<ZXing.Result> callback)
        {
            // The result goes to the main thread, where the scanner is torn down before the
            // callback runs, so one start gives one result.
            scanner.StartScanning(result =>
                                  {
                                      InvokeOnMainThread(() =>
                                                         {
                                                             this.StopScanning();
                                                             callback(result);
                                                         });
                                  });
            this.overlayView.Start();
        }

        internal void StopScanning()
        {
            scanner?.StopScanning();
            // The scanner and overlay are dropped, so later calls need Restart.
            scanner = null;
            overlayView?.Stop();
            overlayView = null;

            if (Subviews == null)
            {
                return;
            }

            // A snapshot of the subviews is taken, and each non-null one is disposed.
            foreach (var view in Subviews.Where(v => v != null)
                                         .ToList())
            {
                (view as IDisposable).Dispose();
            }
        }

        // The scan options every scanner view starts from (shared by all views).
        static readonly MobileBarcodeScanningOptions CustomizedOptions = new MobileBarcodeScanningOptions();

        private Action<string> scanned;

        public QRScannerView(CGRect frame,
                             Action<string> scanned)
            : base(frame)
        {
            this.scanned = scanned;
            Setup(frame);
        }

        // Scans for the handler given at construction and for OnScannedResult.
        internal void StartScanning()
        {
            // Both the handler and the event get the single result before the teardown.
            StartScanning(result =>
                          {
                              scanned?.Invoke(result.Text);
                              OnScannedResult?.Invoke(result);
                          });
        }

        internal event Action<ZXing.Result> OnScannedResult;

        /// <summary>
        /// Gets the text of each code scanned while the scanner runs.
        /// </summary>
        internal Action<string> ResultHandler
        {
            set { scanned = value; }
        }

        /// <summary>
        /// Scans until StopScanner, each code going to the result handler.
        /// </summary>
        internal void StartScanner()
        {
            // Does nothing when the scanner was dropped; otherwise each result is forwarded and
            // scanning goes on.
            scanner?.StartScanning(result => InvokeOnMainThread(() =>
                                   {
                                       scanned?.Invoke(result.Text);
                                       OnScannedResult?.Invoke(result);
                                   }));
        }

        internal void StopScanner()
        {
            // Stops without teardown, so StartScanner can resume on the same scanner.
            scanner?.StopScanning();
        }

        internal void CleanUp()
        {
            StopScanning();
            // The handler is cleared after the teardown, so no later result reaches it.
            scanned = null;
        }

        internal MobileBarcodeScanningOptions Config
        {
            set { ScanningOptions = value; }
        }

        // Scans again: a scanner dropped by StopScanning is built anew first, in place of the
        // disposed views.
        internal void Restart()
        {
            if (scanner == null)
            {
                // The views left over from the teardown are removed before Setup adds new ones at
                // the current frame.
                foreach (var view in Subviews.ToList())
                {
                    view.RemoveFromSuperview();
                }
                Setup(Frame);
            }

            StartScanning();
        }
    }
}
