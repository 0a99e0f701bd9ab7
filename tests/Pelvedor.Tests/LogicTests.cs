using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Pelvedor.IoC;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public class LogicTests
    {
        /// <summary>
        /// A copy of the sample installation whose app definition carries the logic in its packed
        /// form: base64 of the gzipped document.
        /// </summary>
        static string InstallWithLogic(string logic)
        {
            var folder = ProgramHost.CopySample("pelvedor-logic-");
            var definition = Path.Combine(folder, "SAMPLE", "application.xml");
            var doc = XDocument.Load(definition);
            doc.Root.Element("logic")?.Remove();
            doc.Root.Add(new XElement("logic", Pack(logic)));
            doc.Save(definition);
            return folder;
        }

        static string Pack(string text)
        {
            var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionMode.Compress))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(packed.ToArray());
        }

        static ApplicationContext Context => ServiceLocator.Get<ApplicationContext>();

        static string[] Stack => ((UINavigationController)UIApplication.SharedApplication.KeyWindow.RootViewController)
            .ViewControllers.OfType<ScreenContainer>().Select(s => s.PageName).ToArray();

        /// <summary>
        /// Runs an event of the started app as a screen does, returning what the app wrote.
        /// </summary>
        static string Raise(string name, string @event)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Context.Script.ExecuteEvent(name, @event, null);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        const string Navigating = @"<Logic version=""1.0"">
  <Event name=""Home"">
    <Event name=""Opened"">
      <ChangeData><Name>counter</Name><Value>2</Value></ChangeData>
      <Calculate><Script name=""doubled"">counter * 2</Script></Calculate>
      <If>
        <Condition>doubled &gt; 3</Condition>
        <Then><ChangeData><Name>size</Name><Value>big</Value></ChangeData></Then>
        <Else><ChangeData><Name>size</Name><Value>small</Value></ChangeData></Else>
      </If>
      <Switch>
        <On>size</On>
        <Case value=""small""><PushTo><Name>About</Name></PushTo></Case>
        <Case value=""big""><PushTo><Name>News</Name></PushTo></Case>
      </Switch>
    </Event>
  </Event>
  <Event name=""News"">
    <Event name=""Opened"">
      <ChangeData><Name>arrived</Name><Value>News</Value></ChangeData>
    </Event>
    <Event name=""Leave"">
      <GoTo><Name>About</Name></GoTo>
    </Event>
  </Event>
</Logic>";

        [Fact]
        public void The_opened_event_of_the_first_screen_changes_values_branches_and_navigates()
        {
            ProgramHost.Start(InstallWithLogic(Navigating));

            Assert.Equal(4, Convert.ToInt32(Context.Data["doubled"]));
            Assert.Equal("big", Context.Data["size"]);
            // The Switch pushed News over Home, and News' own Opened event ran when it appeared.
            Assert.Equal(new[] { "Home", "News" }, Stack);
            Assert.Equal("News", Context.Data["arrived"]);
            Assert.Contains("text=\"Welcome to the sample app\"", UIApplication.DescribeScreen());

            // GoTo makes the page the only screen.
            Raise("News", "Leave");
            Assert.Equal(new[] { "About" }, Stack);
            Assert.Contains("text=\"A page of the sample app\"", UIApplication.DescribeScreen());
        }

        [Fact]
        public void A_statement_without_its_resource_is_reported_and_the_other_events_still_load()
        {
            var output = ProgramHost.Start(InstallWithLogic(@"<Logic version=""1.0"">
  <Event name=""Broken""><GoTo><Name></Name></GoTo></Event>
  <Event name=""Home"">
    <Event name=""Opened""><ChangeData><Name>loaded</Name><Value>yes</Value></ChangeData></Event>
  </Event>
</Logic>"));

            Assert.Contains("Parse Error: Resource name is not set in GoTo element", output);
            Assert.Equal("yes", Context.Data["loaded"]);
            Assert.Equal(new[] { "Home" }, Stack);

            Assert.Contains("Error handler Nowhere Opened event not found", Raise("Nowhere", "Opened"));
        }

        [Fact]
        public void The_sample_app_runs_its_logic_when_its_first_screen_opens()
        {
            ProgramHost.Start();

            Assert.Equal("Welcome back", Context.Data["greeting"]);
            Assert.Equal("News", Context.Data["section"]);
        }

        [Theory]
        [InlineData(@"<Logic version=""2""><Pages><Event name=""Home""><Event name=""Opened"">{0}</Event></Event></Pages></Logic>", true, null)]
        [InlineData(@"<Logic><Events><Event name=""Home""><Event name=""Opened"">{0}</Event></Event></Events></Logic>", true, "Logic file is crippled. Adding workaround!")]
        [InlineData(@"<Logic version=""-1""><Event name=""Home""><Event name=""Opened"">{0}</Event></Event></Logic>", false, "Version error")]
        public void The_version_chooses_where_the_events_are_read(string layout, bool runs, string reported)
        {
            var output = ProgramHost.Start(InstallWithLogic(string.Format(layout, "<ChangeData><Name>ran</Name><Value>yes</Value></ChangeData>")));

            Assert.Equal(runs, Context.Data.ContainsKey("ran"));
            if (reported != null)
                Assert.Contains(reported, output);
            if (!runs)
                Assert.Contains("Error handler Home Opened event not found", output);
        }

        [Fact]
        public void Device_and_outside_actions_reach_the_phone_mail_messages_browser_audio_camera_and_location()
        {
            ProgramHost.Start(InstallWithLogic(@"<Logic version=""1.0"">
  <Event name=""Home"">
    <Event name=""Contact"">
      <Call><Number>+31 20 555 0100</Number></Call>
      <SendMail><To>info@example.com</To><Subject>Hello</Subject></SendMail>
      <SendSMS><To>06 5550 0100</To><Body>Hi</Body></SendSMS>
      <OpenUri><Uri>https://example.com/contact</Uri></OpenUri>
      <ChangeData><Name>playing</Name><Play /></ChangeData>
      <ChangeData><Name>paused</Name><Pause /></ChangeData>
      <ChangeData><Name>picture</Name><TakePicture /></ChangeData>
      <ChangeData><Name>location</Name><FindLocation /></ChangeData>
      <ChangeData><Name>done</Name><Value>yes</Value></ChangeData>
    </Event>
  </Event>
</Logic>"));

            var output = Raise("Home", "Contact");

            var opened = UIApplication.SharedApplication.OpenedUrls.Select(u => u.AbsoluteString).ToList();
            Assert.Contains("tel:+31205550100", opened);
            Assert.Contains("mailto:info@example.com?subject=Hello&body=", opened);
            Assert.Contains("sms:0655500100&body=Hi", opened);
            Assert.Contains("https://example.com/contact", opened);
            // The audio service plays and pauses; no camera or location fix here: each answers and
            // the event goes on.
            Assert.Equal(true, Context.Data["playing"]);
            Assert.Equal(false, Context.Data["paused"]);
            Assert.False(ServiceLocator.Get<Services.IAudioService>().IsPlaying);
            Assert.Null(Context.Data["picture"]);
            Assert.Null(Context.Data["location"]);
            Assert.Equal("yes", Context.Data["done"]);
            Assert.Contains("Script Error: TakePicture: there is no camera", output);
            Assert.Contains("Script Error: FindLocation: the location is not available", output);
        }

        [Fact]
        public void Of_the_lang_blocks_only_those_in_the_users_language_are_kept()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("nl-NL");
            try
            {
                // Written out as text, not packed: the blocks are chosen in the logic's text.
                var folder = InstallWithLogic("");
                var definition = Path.Combine(folder, "SAMPLE", "application.xml");
                var doc = XDocument.Load(definition);
                doc.Root.Element("logic").ReplaceNodes(new XCData(@"<Logic version=""1.0""><Event name=""Home""><Event name=""Opened"">
  <ChangeData><Name>greeting</Name><Value><lang en>Hello</lang><lang nl>Hallo</lang></Value></ChangeData>
</Event></Event></Logic>"));
                doc.Save(definition);

                ProgramHost.Start(folder);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            }

            Assert.Equal("Hallo", Context.Data["greeting"]);
        }

        const string Fetching = @"<Logic version=""1.0"">
  <Event name=""Home"">
    <Event name=""Fetch"">
      <WebService>
        <AssignParameters><Calculate><Script>Feed</Script></Calculate></AssignParameters>
        <Success><ChangeData><Name>outcome</Name><Value>answered</Value></ChangeData></Success>
        <Fail><ChangeData><Name>outcome</Name><Value>failed</Value></ChangeData></Fail>
      </WebService>
      <ChangeData><Name>after</Name><Value>yes</Value></ChangeData>
    </Event>
  </Event>
</Logic>";

        /// <summary>
        /// Starts the sample with the Fetching logic and a web service Feed of the Home page: the backend's News.
        /// </summary>
        static Servers.Server StartWithFeed()
        {
            var folder = InstallWithLogic(Fetching);
            var definition = Path.Combine(folder, "SAMPLE", "application.xml");
            var doc = XDocument.Load(definition);
            doc.Root.Element("page").Add(new XElement("datasource", new XAttribute("name", "Feed"), new XAttribute("Url", "News")));
            doc.Save(definition);
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start(folder);
            return backend;
        }

        [Fact]
        public void A_web_service_step_runs_its_success_branch_on_an_answer_and_its_fail_branch_on_an_error()
        {
            var backend = StartWithFeed();

            Raise("Home", "Fetch");
            Assert.Equal("answered", Context.Data["outcome"]);
            Assert.Equal("yes", Context.Data["after"]);

            backend.Stop();
            Context.Data["after"] = "no";
            Raise("Home", "Fetch");
            Assert.Equal("failed", Context.Data["outcome"]);
            Assert.Equal("yes", Context.Data["after"]);
        }
    }
}
