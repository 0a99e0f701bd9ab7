/*
 * Passes every accelerometer reading on by calling the callback given at construction; the
 * reading's values are ignored and the callback takes no arguments.
 */
using UIKit;
using CoreGraphics;
using Foundation;
using PelvedorBinding;

namespace Pelvedor
{
    class AccelerateDelegete : UIAccelerometerDelegate
    {
        private DoAccelerateDelegate onAccel;

        internal AccelerateDelegete(DoAccelerateDelegate del)
        {
            onAccel=del;
        }

        public override void DidAccelerate(UIAccelerometer accelerometer, UIAcceleration acceleration)
        {

            onAccel();

        }
    }
}
