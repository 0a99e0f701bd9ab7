/*
 * Draws the layer above a barcode scanner: a centered white label, and a laser image that sweeps
 * down repeatedly when the remote style sheet defines the floating frame entry. The container for
 * the laser takes the size of that style entry and is centered in the overlay. The laser image can
 * be made only once its address is set, so setting LaserImgUrl rebuilds the container. Start
 * clears the label and raises the scan flag, and Stop lowers it.
 */
using System;

using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
    class QRScanOverlay : UIView
    {
        private UILabel scanresult;
        private DWImageView laserImg;
        private string laserImgUrl;
        private bool canScan;

        internal string LaserImgUrl
        {
            set
            {
                laserImgUrl = value;
                if (laserImg != null)
                {
                    laserImg.ImageUrl = laserImgUrl;
                }
                else
                {
                    // Without a laser image, the container is built again with the new address;
                    // each such call adds another container view.
                    AddAnimationIfNeeded();
                }
            }
        }

        public QRScanOverlay(CGRect frame)
            : base(frame)
        {
            SetupControls();
        }

        public QRScanOverlay()
        {
            SetupControls();
        }

        public QRScanOverlay(IntPtr handle)
            : base(handle)
        {
            SetupControls();
        }

        private void SetupControls()
        {
            // The label covers the whole overlay and resizes with it.
            scanresult = new UILabel(new CGRect(0,
                                                0,
                                                Frame.Width,
                                                Frame.Height))
                         {
                             TextAlignment = UITextAlignment.Center,
                             AutoresizingMask = UIViewAutoresizing.FlexibleHeight | UIViewAutoresizing.FlexibleWidth,
                             TextColor = UIColor.White
                         };
            this.AddSubview(scanresult);
            AddAnimationIfNeeded();
        }

        public void Start()
        {
            scanresult.Text = "";
            canScan = true;
        }

        public void Stop()
        {
            canScan = false;
        }

        private void AddAnimationIfNeeded()
        {
            // Without this style entry, no container is built and nothing is animated.
            var recognized = RemoteUIStyleSheet.Instance.Id2ObjectDictionary.ContainsKey("QRScannerViewController_FloatingFrameImage");

            if (!recognized)
            {
                return; //no animation
            }

            var styleObject = RemoteUIStyleSheet.Instance.Id2ObjectDictionary["QRScannerViewController_FloatingFrameImage"];
            var frame = styleObject.Frame;

            // Centered: an overlay of 400x200 with a style frame of 200x100 puts the container at
            // (100, 50).
            var container = new UIView(new CGRect(new CGPoint((Frame.Width - frame.Width) / 2.0f,
                                                              (Frame.Height - frame.Height) / 2.0f),
                                                  new CGSize(frame.Width,
                                                             frame.Height)))
                            {
                                BackgroundColor = UIColor.Clear,
                                Tag = 3090
                            };
            this.AddSubview(container);

            // laserImgUrl is set only after the constructor runs, so during setup it is still
            // empty and the laser image is made when the address is set.
            if (!string.IsNullOrEmpty(laserImgUrl))
            {
                laserImg = new DWImageView(container.Bounds)
                           {
                               CurrentView = container,
                               Tag = 3091
                           };

                laserImg.ImageUrl = laserImgUrl;
                container.AddSubview(laserImg);
            }

            StartAnimation();
        }

        private void StartAnimation()
        {
            // Without a laser image there is nothing to move.
            if (laserImg == null)
            {
                return;
            }

            // The image starts at the top, centered across its own width.
            laserImg.Center = new CGPoint(laserImg.Frame.Width / 2,
                                          0);

            // A two-second move to 2 points above the overlay's bottom; Repeat without autoreverse
            // jumps back to the top each cycle.
            UIView.Animate(2,
                           0,
                           UIViewAnimationOptions.Repeat,
                          () =>
                          {
                              laserImg.Center = new CGPoint(laserImg.Center.X,
                                                            Bounds.Height - 2);
                          },
                           null);
        }

        private void LoadFromLibrary(object sender,
                                            EventArgs e)
        {
            // Shows the photo library from the key window's root controller.
            var ipc = new UIImagePickerController
                      {
                          SourceType = UIImagePickerControllerSourceType.PhotoLibrary
                      };
            UIApplication.SharedApplication.KeyWindow.RootViewController.PresentViewController(ipc,
                                                                                               true,
                                                                                               null);
            // Both picking and cancelling only dismiss the picker.
            ipc.FinishedPickingMedia += (s1,
                                         e1) =>
            {
                ipc.DismissViewController(true,
                                          null);
            };
            ipc.Canceled += (s1,
                             e1) =>
            {
                ipc.DismissViewController(true,
                                          null);
            };
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
        }
    }
}
