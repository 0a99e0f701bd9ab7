namespace Pelvedor
{
    /// <summary>
    /// Where an error report mail goes and under which subject.
    /// </summary>
    class ErrorReportConfig
    {
        internal ErrorReportConfig(string mailReportSubject, string recipientMailAddress)
        {
            MailReportSubject = mailReportSubject;
            RecipientMailAddress = recipientMailAddress;
        }

        internal string MailReportSubject { get; private set; }

        internal string RecipientMailAddress { get; private set; }
    }
}
