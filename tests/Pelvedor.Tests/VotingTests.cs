using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class VotingTests
    {
        /// <summary>
        /// A survey row's voting window and flags are read as the survey is made from the row; a
        /// missing window end leaves voting open.
        /// </summary>
        [Fact]
        public void A_survey_made_from_its_row_reads_its_voting_window_and_flags()
        {
            var row = new CMSListContent(new Dictionary<string, string>
            {
                { "Name", "Lunch" },
                { "ThankYouMessage", "Thanks for voting" },
                { "VotingEnabledFrom", "2026-01-01T00:00:00Z" },
                { "AllowMultipleSubmissions", "true" },
            });

            var survey = new VTSurvey(row);

            Assert.Equal("Lunch", survey.Name);
            Assert.Equal("Thanks for voting", survey.ThankYouMessage);
            Assert.Equal(new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero), survey.VotingEnabledFrom);
            Assert.Equal(DateTimeOffset.MaxValue, survey.VotingEnabledTill);
            Assert.True(survey.AllowMultipleSubmissions);
            Assert.Same(row, survey.ToCMSListContent());
        }

        /// <summary>
        /// A question type takes its name and order from its row; a row without an order keeps 0.
        /// </summary>
        [Fact]
        public void A_question_type_made_from_its_row_reads_its_name_and_order()
        {
            var best = new VTQuestionType(new CMSListContent(new Dictionary<string, string> { { "Name", "Best" }, { "Order", "2" } }));
            var plain = new VTQuestionType(new CMSListContent(new Dictionary<string, string> { { "Name", "Open" } }));

            Assert.Equal("Best", best.Name);
            Assert.Equal(2, best.Order);
            Assert.Equal(0, plain.Order);
        }

        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        const string VoteSong = "tap Voting\ntap Song of the night\ntap Northern Road\ntap Next\ntap Anna Vos\ntap Next\n";

        /// <summary>
        /// The votes the backend keeps for the option's answer.
        /// </summary>
        static int Votes(Servers.Server backend, string answer)
        {
            var data = XDocument.Load(Path.Combine(backend.DataFolder, "voting", "Voting.xml")).Root;
            var option = (string)data.Elements("Options").First(o => (string)o.Element("Answer") == answer && (string)o.Element("Question") != "21").Element("Id");
            return data.Elements("Votes").Count(v => (string)v.Element("Option") == option);
        }

        /// <summary>
        /// The open surveys of the item's PIN (the list and its connector both ask for them by the
        /// PIN, so no failure shows); a survey's questions one after another with their
        /// options and vote counts; the votes are submitted at the end, the backend counts them and
        /// the thank-you message shows; the counts shown next time include them.
        /// </summary>
        [Fact]
        public void A_survey_is_answered_question_by_question_and_its_votes_are_counted()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-vote-"), input: VoteSong);

            Assert.DoesNotContain("Oeps!", output);
            var list = Screens(output)[1];
            Assert.Contains("text=\"Song of the night\"", list);
            Assert.Contains("text=\"Early bird poll\"", list);
            Assert.DoesNotContain("Last year's poll", list);
            Assert.DoesNotContain("Another event's poll", list);
            var first = Screens(output)[2];
            Assert.Contains("text=\"Which song was the best?\"", first);
            Assert.Contains("UILabel (205, 0, 40, 60) text=\"1\"", first.Substring(first.IndexOf("Northern Road")));
            Assert.Contains("title=\"2 -\"", Screens(output)[3]);
            Assert.Contains("text=\"Which act was the best?\"", Screens(output)[4]);
            Assert.Contains("text=\"Thank you for voting!\"", Screens(output)[6]);
            Assert.Equal(2, Votes(backend, "Northern Road"));
            Assert.Equal(1, Votes(backend, "Anna Vos"));

            var again = Screens(Start(CopySample("pelvedor-vote2-"), input: "tap Voting\ntap Song of the night\n"))[2];
            Assert.Contains("UILabel (205, 0, 40, 60) text=\"2\"", again.Substring(again.IndexOf("Northern Road")));
        }

        /// <summary>
        /// A survey outside its voting window is shown but refuses its answers; nothing is counted.
        /// </summary>
        [Fact]
        public void A_survey_outside_its_voting_window_is_refused()
        {
            var backend = StartBackend();
            var before = File.ReadAllText(Path.Combine(backend.DataFolder, "voting", "Voting.xml"));
            var output = Start(CopySample("pelvedor-voteclosed-"), input: "tap Voting\ntap Early bird poll\ntap Northern Road\ntap Next\n");

            Assert.Contains("text=\"Voting is closed for this survey\"", Screens(output).Last());
            Assert.Equal(before, File.ReadAllText(Path.Combine(backend.DataFolder, "voting", "Voting.xml")));
        }

        /// <summary>
        /// Without AllowMultipleSubmissions a survey is submitted once: the app refuses a second
        /// submission itself, and the backend refuses one from the same device in another
        /// installation; the votes are counted once.
        /// </summary>
        [Fact]
        public void A_survey_without_multiple_submissions_is_refused_the_second_time()
        {
            var backend = StartBackend();
            var installation = CopySample("pelvedor-votetwice-");
            var output = Start(installation, input: VoteSong + "tap OK\nback\n" + VoteSong.Substring("tap Voting\n".Length));

            Assert.Contains("text=\"Thank you for voting!\"", Screens(output)[6]);
            Assert.Contains("text=\"You have already voted in this survey\"", Screens(output).Last());
            Assert.Equal(2, Votes(backend, "Northern Road"));

            var other = Start(CopySample("pelvedor-voteother-"), input: VoteSong);
            Assert.Contains("text=\"This survey was already submitted from this device\"", Screens(other).Last());
            Assert.Equal(2, Votes(backend, "Northern Road"));
        }
    }
}
