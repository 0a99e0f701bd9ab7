using System.ComponentModel;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// The code that opens a lock and its number of characters; tells when either changes.
    /// </summary>
    internal sealed class ContentLockCode : INotifyPropertyChanged
    {
        string expectedValue;
        int? numberOfCharacters;

        public event PropertyChangedEventHandler PropertyChanged;

        internal string ExpectedValue
        {
            get { return expectedValue; }
            set { expectedValue = value; Changed("ExpectedValue"); }
        }

        internal int? NumberOfCharacters
        {
            get { return numberOfCharacters; }
            set { numberOfCharacters = value; Changed("NumberOfCharacters"); }
        }

        void Changed(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
