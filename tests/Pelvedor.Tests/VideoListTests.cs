using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class VideoListTests
    {
        [Fact]
        public void The_video_list_shows_the_backends_videos_and_a_row_opens_the_video()
        {
            var backend = StartBackend();
            var table = Path.Combine(backend.DataFolder, "tables", "Videos.xml");
            File.WriteAllText(table, File.ReadAllText(table).Replace("<Name>Harbour tour</Name>", "<Name>Harbour tour by night</Name>"));

            var output = Start(CopySample("pelvedor-videolist-"), input: "tap Video list\ntap Regatta finish\n");

            var screens = output.Split(new[] { "\n> " }, StringSplitOptions.None);
            Assert.Contains("title=\"Video list\"", screens[1]);
            Assert.Contains("text=\"Harbour tour by night\"", screens[1]);
            Assert.Contains("text=\"Interview with the harbour master\"", screens[1]);
            Assert.Contains("title=\"Regatta finish\"", screens[2]);
            Assert.Contains("text=\"https://video.example/regatta-finish.m3u8\"", screens[2]);
        }

        [Fact]
        public void The_widgets_output_transform_setting_turns_the_answer_into_the_rows()
        {
            StartBackend();
            var installation = CopySample("pelvedor-videolist-xslt-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            var document = XDocument.Load(definition);
            XNamespace xsl = "http://www.w3.org/1999/XSL/Transform";
            var transform = new XElement(xsl + "stylesheet", new XAttribute("version", "1.0"),
                new XElement(xsl + "template", new XAttribute("match", "@*|node()"),
                    new XElement(xsl + "copy", new XElement(xsl + "apply-templates", new XAttribute("select", "@*|node()")))),
                new XElement(xsl + "template", new XAttribute("match", "Videos[Name='Regatta finish']")));
            document.Root.Elements("page").Single(p => (string)p.Attribute("name") == "VideoList")
                .SetAttributeValue("YouTubeOutputXSLT", transform.ToString());
            document.Save(definition);

            var output = Start(installation, input: "tap Video list\n");

            var list = output.Substring(output.IndexOf("> tap Video list", StringComparison.Ordinal));
            Assert.Contains("text=\"Harbour tour\"", list);
            Assert.Contains("text=\"Interview with the harbour master\"", list);
            Assert.DoesNotContain("Regatta finish", list);
        }

        [Fact]
        public void A_vimeo_video_list_gets_its_row_template_but_no_web_service_from_the_widget()
        {
            StartBackend();
            var installation = CopySample("pelvedor-videolist-nosource-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace(" Datasource=\"youtubeplaylist\"", " Datasource=\"vimeoplaylist\""));

            var output = Start(installation, input: "tap Video list\n");

            var list = output.Substring(output.IndexOf("> tap Video list", StringComparison.Ordinal));
            Assert.NotNull(Item("VideoList").GetData("Template"));
            Assert.Null(Item("VideoList").GetData("WebService"));
            Assert.DoesNotContain("Harbour tour", list);
        }
    }
}
