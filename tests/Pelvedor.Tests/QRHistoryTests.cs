using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class QRHistoryTests
    {
        const string Harbour = "{\"address\":\"harbour-1\",\"signature\":\"7d2c91\"}";
        const string Quay = "{\"address\":\"quay-2\",\"signature\":\"aa11\"}";

        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        /// <summary>
        /// The device keeps the scans (as the scanner keeps them); the program starts and opens the scan history.
        /// </summary>
        static string[] OpenHistoryOf(string more, params string[] codes)
        {
            Foundation.NSUserDefaults.StandardUserDefaults.SetString(new Newtonsoft.Json.Linq.JArray(Array.ConvertAll(codes, c => new Newtonsoft.Json.Linq.JObject { { "ScannedAt", DateTime.UtcNow }, { "SafeText", c } })).ToString(), Constants.ScanningHistoryKey);
            return Screens(Start(input: "tap Device features\ntap Scan history\n" + more));
        }

        [Fact]
        public void The_scan_history_lists_each_kept_scan_with_its_date_and_text()
        {
            Foundation.NSUserDefaults.StandardUserDefaults.RemoveObject(Constants.ScanningHistoryKey);
            var history = Screens(Start(input: "tap Device features\ntap QR scanner\nscan " + Harbour + "\nscan " + Quay + "\nback\ntap Scan history\n"))[6];

            Assert.Contains("title=\"Scan history\"", history);
            Assert.Contains("text=\"" + Harbour + "\"", history);
            Assert.Contains("text=\"" + Quay + "\"", history);
            Assert.Contains("text=\"" + DateTime.Now.ToString("d", CultureInfo.CurrentCulture) + " ", history);
        }

        [Fact]
        public void A_deleted_scan_is_gone_from_the_history_also_after_the_next_start()
        {
            var deleted = OpenHistoryOf("delete " + Quay + "\n", Harbour, Quay)[3];
            var next = Screens(Start(input: "tap Device features\ntap Scan history\n"))[2];

            Assert.DoesNotContain("text=\"" + Quay, deleted);
            Assert.Contains("text=\"" + Harbour, next);
            Assert.DoesNotContain("text=\"" + Quay, next);
        }

        [Fact]
        public void An_empty_history_is_an_empty_list_and_its_export_goes_to_the_mail_which_has_no_account()
        {
            var screens = OpenHistoryOf("tap Export\n");

            Assert.DoesNotContain("DWLabel", screens[2]);
            Assert.Contains("text=\"This device cannot send mail: no mail account is set up.\"", screens[3]);
        }

        [Fact]
        public void A_tapped_scan_is_checked_at_the_backend_again()
        {
            StartBackend();
            const string issued = "{\"address\":\"harbour-1\",\"signature\":\"7d2c91\",\"videoId\":\"harbour-tour\"}";
            var screens = OpenHistoryOf("tap " + issued + "\n", issued);

            Assert.Contains("This code is valid.", screens[3]);
        }

        /// <summary>
        /// Runs the program as its own process (mono Pelvedor.exe in the output folder) with the home folder and the input; returns what it printed.
        /// </summary>
        static string RunProgram(string home, string input)
        {
            var start = new ProcessStartInfo("mono", "Pelvedor.exe") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["HOME"] = home;
            using (var program = Process.Start(start))
            {
                program.StandardInput.Write(input);
                program.StandardInput.Close();
                var output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void A_scan_kept_in_one_run_is_listed_after_a_new_start_of_the_program()
        {
            const string code = "{\"address\":\"quay-4\",\"signature\":\"9f00aa\"}";
            var home = Path.Combine(Path.GetTempPath(), "pelvedor-home-" + Guid.NewGuid().ToString("N"));
            try
            {
                RunProgram(home, "tap Device features\ntap QR scanner\nscan " + code + "\n");
                var history = Screens(RunProgram(home, "tap Device features\ntap Scan history\n"))[2];

                Assert.Contains("text=\"" + code + "\"", history);
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
