using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class CommentsTests
    {
        const string LogIn = "tap Log in\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\n";

        static string[] Screens(string output) => output.Split(new[] { "\n> " }, System.StringSplitOptions.None);

        static bool Lists(string screen, string text) => screen.Split('\n').Any(l => l.TrimStart().StartsWith("UILabel") && l.Contains("text=\"" + text + "\""));

        static DataRow[] Comments(Servers.Server backend)
        {
            var data = new DataSet();
            data.ReadXml(Path.Combine(backend.DataFolder, "tables", "Comments.xml"), XmlReadMode.ReadSchema);
            return data.Tables[0].Rows.Cast<DataRow>().Where(r => (string)r["ItemId"] == "Guestbook").ToArray();
        }

        [Fact]
        public void A_signed_in_user_posts_a_comment_which_the_backend_stores_and_the_list_shows()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-comments-"), idleMilliseconds: 1500, input: LogIn + "tap Guestbook\ntype Comment=Great sailing day\ntap Send\n");

            var screens = Screens(output);
            Assert.Contains("Lovely harbour tour, we will come back.", screens[5]);
            Assert.Contains("Great sailing day", screens.Last());
            Assert.Contains("Demo User", screens.Last());
            var posted = Comments(backend).Single(r => (string)r["Message"] == "Great sailing day");
            Assert.Equal("5d7c2e10-0a4b-4f6e-8c1d-9e2f3a4b5c01", (string)posted["UserId"]);
        }
        [Fact]
        public void A_user_deletes_a_comment_of_their_own_but_not_another_users()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-commentsdel-"), idleMilliseconds: 1500, input: LogIn
                + "tap Guestbook\ntype Comment=Mine to remove\ntap Send\ndelete Mine to remove\ndelete Lovely harbour tour, we will come back.\n");

            var screens = Screens(output);
            Assert.True(Lists(screens[screens.Length - 3], "Mine to remove"));
            Assert.False(Lists(screens[screens.Length - 2], "Mine to remove"));
            Assert.Contains("This could not be done", screens.Last());
            Assert.True(Lists(screens.Last(), "Lovely harbour tour, we will come back."));
            Assert.Equal(new[] { "Lovely harbour tour, we will come back." }, Comments(backend).Select(r => (string)r["Message"]));
        }

        [Fact]
        public void No_comment_is_deleted_where_the_provider_does_not_allow_it()
        {
            var backend = StartBackend();
            var installation = CopySample("pelvedor-commentsnodel-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("widget=\"CommentProvider\" CanDelete=\"true\"", "widget=\"CommentProvider\""));
            var output = Start(installation, idleMilliseconds: 1500, input: LogIn + "tap Guestbook\ndelete Lovely harbour tour, we will come back.\n");

            Assert.Contains("cannot be deleted", Screens(output).Last());
            Assert.Single(Comments(backend));
        }

        [Fact]
        public void A_guest_is_asked_to_log_in_and_nothing_is_posted()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-commentsguest-"), input: "tap Guestbook\ntype Comment=Anonymous\ntap Send\n");

            Assert.Contains("Log in to do this.", Screens(output).Last());
            Assert.Single(Comments(backend));
        }
        [Fact]
        public void An_empty_comment_is_refused_before_anything_is_sent()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-commentsempty-"), idleMilliseconds: 1500, input: LogIn + "tap Guestbook\ntype Comment=   \ntap Send\n");

            Assert.Contains("Please fill in this field.", Screens(output).Last());
            Assert.Single(Comments(backend));
        }
    }
}
