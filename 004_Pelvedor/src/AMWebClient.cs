using System.Net;
using System.Threading;
#if !PORTABLE
#endif
#if __MOBILE__
using Pelvedor.DataModel;
using Pelvedor.BusinessModel.Basic;
#endif

namespace Pelvedor
{
    internal partial class AMWebClient : WebClient
    {
        #region Members
        private readonly EventWaitHandle waitHandle = new AutoResetEvent(false);
        private int timeout;
        private bool async;
        private int threshold;
        private DecompressionMethods unpackMethods = DecompressionMethods.None;
        #endregion

        #region Properties
        internal NetworkSettings NetworkSettings
        {
            get { return Pelvedor.NetworkSettings.Global; }
        }

        internal int Timeout
        {
            set
            {
                // Set globally
                if (this.NetworkSettings != null)
                {
                    this.NetworkSettings.RetryTimeout = value;
                }
                // Globally not initialized => Set local
                else
                {
                    // Set local default values
                    this.timeout = value;
                }
            }
        }

        internal int Threshold
        {
            set
            {
                if (this.NetworkSettings != null)
                {
                    this.NetworkSettings.Threshold = value;
                }
                else
                {
                    this.threshold = value;
                }
            }
        }

        internal DecompressionMethods AutomaticDecompression
        {
            set
            {
                if (this.NetworkSettings != null)
                {
                    this.NetworkSettings.DecompressionMethods = value;
                }
                else
                {
                    this.unpackMethods = value;
                }
            }
        }
        #endregion

        #region Constructors
        public AMWebClient()
        {
            // Set local default values
            this.timeout = 60000; // 1 minute
            this.threshold = 10; // Unknown
            this.unpackMethods = DecompressionMethods.None;
        }

        public AMWebClient(int timeout)
        {
            this.timeout = timeout * 1000;
        }
        #endregion
    }
}
