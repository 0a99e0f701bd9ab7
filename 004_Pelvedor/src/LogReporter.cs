using System;
using Pelvedor.Services;
using System.Collections.Generic;
using static System.Log;

namespace Pelvedor
{
    /**
     * @ingroup LogFileUploadDownload
     * Helper class for reporting log files to the log server
     */
    internal class LogReporter
    {
        IApplicationService applicationService;
        internal static LogReporter Current;
        List<string> pending;
        int[] stats = new int[] { 0, 0 };           // 0 = Pending; 1 = Errors;

        /**
         * Constructor
         */
        public LogReporter() {
            LogFile.AfterLogCreated += AppendLogFile;
        }

        /**
         * Security check
         */
        internal static void AppendLogFile(object log, LogItem item) {
#if DEBUG
            item.Responsible = "Sam Developer, tel: 0100000000";
#endif
            if (item.Responsible == null) {
                throw new Exception("Responsible must be defined for each log");
            }
        }

        public void QueueUpload()
        {
        }

        /**
         * Called by background downloader
         */
        public void PulseUploader()
        {
#if !ENABLE_LOG_REPORTS
            return;
#endif
            ProcessPendingUploads();
        }

        /**
         * Initialize the logreporter
         */
        public void Startup()
        {
#if !ENABLE_LOG_REPORTS
            return;
#endif

            applicationService = ApplicationService.Instance;
            applicationService.EventQueue.QueueAction(Initialize);
            ProcessPendingUploads();
        }

        void Initialize()
        {
            // perform after startup
            SystemRegistry.Register(() =>
            {
                QueueUpload();
            }, "logreporter.Startup", ModuleType.Services,0);
        }
        private void ProcessPendingUploads()
        {

        }
    }
}
