using System;
using System.Collections.Generic;
using Xunit;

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
    }
}
