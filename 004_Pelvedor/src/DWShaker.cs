/*
 * A shared accelerometer shake detector that raises Shaken once per listening session. Start
 * subscribes to accelerometer updates 20 times a second. Each reading is compared with the
 * previous one, and a change larger than TriggerValue on at least two of the three axes counts as
 * a shake. Stop unsubscribes, Dispose(true) calls Stop, and after Dispose(true) Start returns
 * without subscribing.
 */
using System;
using UIKit;
using ObjCRuntime;
using System.Diagnostics;

namespace Pelvedor
{
    internal class DWShaker : IDisposable
    {
        public static DWShaker Shared;

        UIAcceleration last;

        bool triggered;

        double triggerValue;

        Action shaken;

        public event Action Shaken {
            add {
                shaken += value;
            }
            remove {
                shaken -= value;
            }
        }

        bool disposing;

        public double TriggerValue {
            set {
                triggerValue = value;
            }
        }

        static DWShaker()
        {
            Shared = new DWShaker();
        }

        DWShaker()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            this.disposing = disposing;
            if (disposing) {
                Stop();
            }
        }

        void Start()
        {
            if (this.disposing) {
                return;
            }

            last = null;
            triggered = false;
            // update 20x pro second
            double updateInterval = 1.0 / 20.0;
            UIAccelerometer.SharedAccelerometer.UpdateInterval = updateInterval;
            UIAccelerometer.SharedAccelerometer.Acceleration += HandleAcceleration;
        }

        void Stop()
        {
            UIAccelerometer.SharedAccelerometer.Acceleration -= HandleAcceleration;
        }


        void HandleAcceleration (object sender, UIAccelerometerEventArgs e)
        {
            // After a shake, readings only update last; only Start clears triggered. Example: with
            // TriggerValue 1.5, a move from (0, 0, 1) to (2, -1.8, 1) changes X by 2 and Y by 1.8,
            // which triggers a shake. With TriggerValue left at 0, any change on two axes
            // triggers.
            if (!triggered && last != null) {
                double deltaX = Math.Abs (last.X - e.Acceleration.X);
                double deltaY = Math.Abs (last.Y - e.Acceleration.Y);
                double deltaZ = Math.Abs (last.Z - e.Acceleration.Z);

                if (deltaX > triggerValue && deltaY > triggerValue || 
                    (deltaX > triggerValue && deltaZ > triggerValue) ||
                    (deltaY > triggerValue && deltaZ > triggerValue)) {
                    triggered = true;

                    Debug.WriteLine ("Shake detected!");

                    Shake ();
                } else {
                    last = e.Acceleration;
                }
            } else {
                last = e.Acceleration;
            }
        }

        /// <summary>
        /// Raises Shaken directly, whatever the accelerometer reports.
        /// </summary>
        public void Shake()
        {
            if (shaken != null)
                shaken ();
        }
    }
}
