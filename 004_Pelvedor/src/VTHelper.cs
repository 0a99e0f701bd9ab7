using Pelvedor.DataModel;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using System;
using System.Data;
using ObjCRuntime;

namespace Pelvedor
{
    internal static class VTHelper
    {
        #region RequestSurvey

        /// <summary>
        /// Loads the survey's questions, then each question's type and answer options through
        /// nested callbacks. Questions is assigned before the per-question lookups start, so the
        /// inner callbacks can see the full list.
        /// </summary>
        private static void RetrieveQuestions(VTSurvey survey, ApplicationItem applicationItem)
        {
            AMaster.Instance.GetChildren(survey.LocalId, (items) =>
            {
                // Only VTQuestion children are kept, ordered by LocalId so the question sequence
                // stays stable between loads.
                survey.Questions = items
                .Where(item => item is VTQuestion)
                .Select(item => item as VTQuestion)
                .OrderBy(item => item.LocalId)
                .ToList();

                foreach (var question in survey.Questions)
                {
                    AMaster.Instance.GetChildren(question.LocalId, (subItems) =>
                    {
                        // Each callback has its own counter, so every question numbers its options
                        // from 1. The Select below increments it.
                        var order = 1;
                        var questionTypes = subItems
                            .Where(item => item is VTQuestionType)
                            .Select(item => item as VTQuestionType)
                            .OrderBy(item => item.LocalId)
                            .ToList();

                        var answerOptions = subItems
                            .Where(item => item is VTAnswerOption)
                            .Select(item => item as VTAnswerOption)
                            .OrderBy(item => item.LocalId)
                            .ToList();

                        // Only the first question type by LocalId is used. Any others are ignored.
                        if (questionTypes.Any())
                            question.VTQuestionType = questionTypes.First();
                        else
                        {
                            // Clear the reference if there are no question types.
                            question.VTQuestionType = null;
                        }
                        // Options are rebuilt from their list content, and Order comes from the
                        // counter. For example, three options get Order 1, 2 and 3 in LocalId
                        // order.
                        question.Options = answerOptions.Select(item => new VTAnswerOption(item.ToCMSListContent()) { Order = order++ }).ToList();

                        // Navigates only if this survey is still the current item and this is its
                        // first question. A late callback for another question or another survey
                        // does not change the screen.
                        if (survey.LocalId == AMaster.Instance.CurrentApplicationItem.LocalId &&
                        question == survey.Questions.FirstOrDefault())
                        {
                            SetCurrentQuestion(question);
                        }
                    }, true);
                }
            }, true);
        }

        /// <summary>
        /// Ignores null and the item that is already current. Questions are fetched only while the
        /// list is null, and later calls reuse it.
        /// </summary>
        private static void SetCurrentSurvey(VTSurvey survey)
        {
            var applicationItem = AMaster.Instance.CurrentApplicationItem;

            if (survey != null &&
                survey != applicationItem)
            {
                if (survey.Questions == null)
                {
                    RetrieveQuestions(survey, applicationItem);
                }
                else
                {
                    SetCurrentQuestion(survey.Questions.FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Posts the detail command only while a survey is the current item. A null question, as
        /// for a survey with no questions, shows nothing.
        /// </summary>
        private static void SetCurrentQuestion(VTQuestion firstQuestion)
        {
            if (firstQuestion != null &&
                AMaster.Instance.CurrentApplicationItem is VTSurvey)
            {
                AMaster.Instance.Post(AMCommandPriority.Normal, AMCommand.ShowItemDetail, new Dictionary<string, object>()
                {
                    { "item", firstQuestion }
                });
            }
        }
        #endregion RequestSurvey

        #region PopulateQuestionType
        /// <summary>
        /// Fills the control with a fixed four-step rating scale, values 1 to 4, and keeps
        /// OptionCount equal to the list size. A null control is left alone.
        /// </summary>
        internal static void UpdateQuestionTypeControl(IVTQuestionTypeControl control)
        {
            if (control != null)
            {
                control.Options = new List<VTAnswerOption>() {

                    new VTAnswerOption(new CMSListContent() { Content = "{\"Name\": \"Bad\", \"Value\":1}" }),
                    new VTAnswerOption(new CMSListContent() { Content = "{\"Name\": \"Okay\", \"Value\":2}" }),
                    new VTAnswerOption(new CMSListContent() { Content = "{\"Name\": \"Good\", \"Value\":3}" }),
                    new VTAnswerOption(new CMSListContent() { Content = "{\"Name\": \"Very Good\", \"Value\":4}" })
                };
                control.OptionCount = control.Options.Count;
            }
        }
        #endregion

        #region Survey results

        /// <summary>
        /// If no answers are passed in, all stored answers are used instead. After a non-empty run
        /// the stored answers are deleted and the cache is cleared.
        /// </summary>
        private static void AppendAnswersToResult(IEnumerable<VTAnswer> answers)
        {
            DataTable resultTable = new DataTable();

            if (answers == null || !answers.Any())
            {
                answers = VTAnswer.GetWriter().ReadAll();
            }

            // Ascending by Order, so Last() below is the answer with the highest Order.
            var orderedAnswers = answers.OrderByAscending(answer => answer.Order);

            if (orderedAnswers.Any())
            {
                DataColumn resultColumn = new DataColumn();

                string columnNameCandidate = "";
                // The column name is the time of day to hundredths of a second. It is regenerated
                // until it does not clash with an existing column.
                do
                {
                    columnNameCandidate = DateTime.Now.ToString("HH:mm:ss:FF");
                }
                while (resultTable.Columns.Contains(columnNameCandidate));
                resultColumn.ColumnName = columnNameCandidate;

                resultColumn.caption = DateTime.Now.ToString("HH:mm:ss:FF");
                resultColumn.answer.Answer = VTCast.CastTo<string>(orderedAnswers.Last().Content);
                resultColumn.answer.Order = orderedAnswers.Last().Order;
                resultColumn.Order = resultTable.Columns.Count + 50 - 65 - 1;
                resultColumn.caption = AMaster.Instance.UnixTimeStamp(DateTime.UtcNow).ToString();
                resultTable.Columns.Add(resultColumn);

                // Select from columns <ToArray> to avoid problems with foreach 
                foreach (var column in resultTable.Columns.OfType<DataColumn>().ToArray())
                {
                    resultTable.Rows.Add(column.answer.Answer);
                }

                // Every answer is written in turn to the last column of the first row, so that
                // cell ends up holding the highest-ordered answer.
                orderedAnswers.ForEach(answer =>
                {
                    DataRow resultRow = resultTable.Rows[0];
                    resultRow[resultTable.Columns.Count - 1] = answer.Content;
                });

                // Reached only when there was at least one answer, so an empty run keeps the
                // stored data.
                VTAnswer.GetWriter().DeleteAll();

                AMaster.Instance.ClearCache();
            }
        }

        private static void SubmitSurvey(ApplicationItem parent, VTSurvey survey, DataTable result = null, Dictionary<string, object> arguments = null, Action<Exception, Dictionary<string, object>> onError = null)
        {
            arguments = arguments ?? new Dictionary<string, object>();
            arguments["survey"] = survey.Id;
            var answers = VTAnswer.GetWriter().ReadAll().ToList();

            // Refused before anything is sent: a survey outside its voting window, and one this
            // device submitted before unless it allows multiple submissions.
            var now = DateTimeOffset.UtcNow;
            Exception refusal = null;
            if (now < survey.VotingEnabledFrom || now > survey.VotingEnabledTill)
                refusal = new InvalidOperationException("Voting is closed for this survey");
            else if (!survey.AllowMultipleSubmissions && WasSubmitted(survey))
                refusal = new InvalidOperationException("You have already voted in this survey");
            else if (!answers.Any())
                refusal = new InvalidOperationException("Please vote first");

            if (refusal == null)
            {
                try
                {
                    var form = "Survey=" + Uri.EscapeDataString(survey.Id.ToString()) +
                        "&Device=" + Uri.EscapeDataString(UIDevice.CurrentDevice.IdentifierForVendor.AsString()) +
                        string.Concat(answers.Select(answer => "&Answer=" + Uri.EscapeDataString(VTCast.CastTo<string>(answer.Content))));
                    using (var client = new System.Net.WebClient())
                    {
                        client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                        client.UploadString(LaunchHelper.PortalUrl + "Voting", "POST", form);
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // The backend's reason, where it gives one.
                    var response = ex.Response as System.Net.HttpWebResponse;
                    string reason = null;
                    if (response != null)
                        using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                            reason = reader.ReadToEnd();
                    refusal = new InvalidOperationException(string.IsNullOrEmpty(reason) ? ex.Message : reason, ex);
                }
            }

            if (refusal != null)
            {
                if (onError != null)
                    onError(refusal, arguments);
                ShowMessage(refusal.Message, "");
                return;
            }

            KeepSubmitted(survey);
            AppendAnswersToResult(answers);
            SetSubmissionComplete(survey);
        }

        private static void SetSubmissionComplete(VTSurvey survey)
        {
            // The thank-you message is the alert title, and the body is empty.
            ShowMessage(survey.ThankYouMessage, "");
        }

        /// <summary>
        /// UIKit presentation must happen on the main thread. Marshalling here lets callers on any
        /// thread use this.
        /// </summary>
        private static void ShowMessage(string title, string message)
        {
            UIApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                UIAlertController okAlertController = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
                okAlertController.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
                AMaster.Instance.ApplicationController.PresentViewController(okAlertController, true, null);
            });
        }

        private static void HandleSubmissionError(Exception ex, System.Collections.Generic.Dictionary<string, object> arguments)
        {
            var results = AMaster.Instance.PendingDataFromDatabase();

            // The first item of the pending data is logged under the "action" key.
            AMaster.Instance.LogError(ex, new Dictionary<string, object>() { { "action", results.Item1 } });
        }
        #endregion Survey results

        /// <summary>
        /// A result column of a survey: its caption, the answer it holds and its order. Nested, so
        /// the name means this column only here and System.Data's everywhere else.
        /// </summary>
        class DataColumn : System.Data.DataColumn
        {
            internal string caption;

            internal DataColumnAnswer answer = new DataColumnAnswer();

            internal int Order;
        }

        /// <summary>
        /// The file of the installation that keeps the surveys this device submitted, one id a line.
        /// </summary>
        static string SubmittedFile
        {
            get { return System.IO.Path.Combine(Pelvedor.Services.ContextService.Context.CacheLocation, "VotingSubmitted.txt"); }
        }

        static bool WasSubmitted(VTSurvey survey)
        {
            return System.IO.File.Exists(SubmittedFile) && System.IO.File.ReadAllLines(SubmittedFile).Contains(survey.Id.ToString());
        }

        static void KeepSubmitted(VTSurvey survey)
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(SubmittedFile));
            System.IO.File.AppendAllLines(SubmittedFile, new[] { survey.Id.ToString() });
        }

        /// <summary>
        /// The navigation the survey's questions are shown in.
        /// </summary>
        static UINavigationController surveyNavigation;

        static VTHelper()
        {
            AMaster.Instance.CommandPosted += HandleCommand;
        }

        /// <summary>
        /// Starts the survey: its questions are loaded (again, with fresh answer options, when it
        /// was started before) and the first one is shown. No item is current while they load
        /// (SetCurrentSurvey compares the survey with it); the survey is from then on.
        /// </summary>
        internal static void StartSurvey(VTSurvey survey, UINavigationController navigation)
        {
            surveyNavigation = navigation;
            VTAnswer.GetWriter().DeleteAll();
            survey.Questions = null;
            AMaster.Instance.CurrentApplicationItem = null;
            SetCurrentSurvey(survey);
            AMaster.Instance.CurrentApplicationItem = survey;
        }

        /// <summary>
        /// After a question of the current survey: the next question is shown, and after the last
        /// one the answers are submitted.
        /// </summary>
        internal static void NextQuestion(VTQuestion question)
        {
            var survey = AMaster.Instance.CurrentApplicationItem as VTSurvey;
            if (survey == null || survey.Questions == null)
                return;
            var next = survey.Questions.SkipWhile(item => item != question).Skip(1).FirstOrDefault();
            if (next != null)
                SetCurrentQuestion(next);
            else
                SubmitSurvey(null, survey, null, null, HandleSubmissionError);
        }

        /// <summary>
        /// ShowItemDetail shows the question in the control of its question type (the class whose
        /// PelvedorID is the type's id), in the place of the question shown before.
        /// </summary>
        static void HandleCommand(AMCommand command, Dictionary<string, object> arguments)
        {
            object value;
            var question = command == AMCommand.ShowItemDetail && arguments.TryGetValue("item", out value) ? value as VTQuestion : null;
            var survey = AMaster.Instance.CurrentApplicationItem as VTSurvey;
            if (question == null || question.VTQuestionType == null || survey == null)
                return;
            var control = ReflectionHelper.CreateProvider(question.VTQuestionType.Id.ToString()) as IVTQuestionTypeControl;
            var controller = control as UIViewController;
            var navigation = surveyNavigation;
            if (controller == null || navigation == null)
                return;
            control.QuestionType = question.VTQuestionType;
            control.AnswerOptions = question.Options;
            control.Options = question.Options;
            control.OptionCount = question.Options == null ? 0 : question.Options.Count;
            controller.Title = survey.Name;
            // The question label is made with the view.
            controller.View.ToString();
            control.Question = question;
            if (navigation.TopViewController is IVTQuestionTypeControl)
                navigation.PopViewController(false);
            navigation.PushViewController(controller, true);
        }
    }

    internal class VTQuestionType : AMObject
    {
        #region Properties
        internal string Name { get; set; }

        internal string ImageUrl { get; set; }

        internal int Order { get; set; }

        #endregion Properties

        #region CMSListContent
        #region Constructors
        public VTQuestionType() { }
        public VTQuestionType(CMSListContent content) : base(content) { }
        #endregion Constructors

        #region Methods
        private void ProcessContent(CMSListContent content)
        {
            string name;
            string imageUrl;
            string order;
            int value;

            Name = content.GetField("Name", out name) ? name : "";
            ImageUrl = content.GetField("Image", out imageUrl) ? imageUrl : "";
            if (content.GetField("Order", out order) && int.TryParse(order, out value))
                Order = value;
        }
        #endregion Methods
        #endregion

    }

    internal class VTSurvey : AMObject
    {
        #region Properties
        internal string Name { get; set; }

        internal string Description { get; set; }

        internal string ImageUrl { get; set; }

        internal string IntroductionMessage { get; set; }

        internal string ThankYouMessage { get; set; }

        internal string ThankYouBackgroundImageUrl { get; set; }

        internal string SendResultTo { get; set; }

        internal DateTimeOffset VisibleFrom { get; set; }

        internal DateTimeOffset VisibleTill { get; set; }

        internal DateTimeOffset VotingEnabledFrom { get; set; }

        internal DateTimeOffset VotingEnabledTill { get; set; }

        internal bool AllowMultipleSubmissions { get; set; }

        internal List<VTQuestion> Questions { get; set; }

        internal List<VTAnswer> Answers { get; private set; }
        #endregion Properties
        #region CMSListContent
        #region Constructors
        public VTSurvey() { }
        public VTSurvey(CMSListContent content) : base(content) { }
        #endregion Constructors

        #region Methods
        private void ProcessInput(CMSListContent content)
        {
            string value;

            Name = content.GetField("Name", out value) ? value : "";
            Description = content.GetField("Description", out value) ? value : "";
            ImageUrl = content.GetField("Image", out value) ? value : "";
            IntroductionMessage = content.GetField("IntroductionMessage", out value) ? value : "";
            ThankYouMessage = content.GetField("ThankYouMessage", out value) ? value : "";
            ThankYouBackgroundImageUrl = content.GetField("ThankYouBackgroundImage", out value) ? value : "";
            SendResultTo = content.GetField("SendResultTo", out value) ? value : "";

            // A window without a start is open from the beginning, one without an end stays open.
            VisibleFrom = ReadDate(content, "VisibleFrom", DateTimeOffset.MinValue);
            VisibleTill = ReadDate(content, "VisibleTill", DateTimeOffset.MaxValue);
            VotingEnabledFrom = ReadDate(content, "VotingEnabledFrom", DateTimeOffset.MinValue);
            VotingEnabledTill = ReadDate(content, "VotingEnabledTill", DateTimeOffset.MaxValue);

            bool allow;
            AllowMultipleSubmissions = content.GetField("AllowMultipleSubmissions", out value) && bool.TryParse(value, out allow) && allow;
        }

        static DateTimeOffset ReadDate(CMSListContent content, string name, DateTimeOffset missing)
        {
            string value;
            DateTimeOffset date;
            if (content.GetField(name, out value) &&
                DateTimeOffset.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out date))
                return date;
            return missing;
        }
        #endregion Methods
        #endregion

        /// <summary>
        /// The survey's title and description in the list of surveys.
        /// </summary>
        internal string ListTitle
        {
            get { return Name; }
        }

        internal string ListDescription
        {
            get { return Description; }
        }

        /// <summary>
        /// The address of the survey's image; null when it has none.
        /// </summary>
        internal string Image
        {
            get { return string.IsNullOrEmpty(ImageUrl) ? null : ImageUrl; }
        }

        /// <summary>
        /// The survey itself, as the list's rows read it.
        /// </summary>
        internal dynamic DynamicObject
        {
            get { return this; }
        }
    }
}
