// Stand-in of the iOS SDK: a string object that is appended to.
using System.Text;

namespace Foundation
{
	public class NSMutableString : NSObject
	{
		readonly StringBuilder value = new StringBuilder ();

		public void Append (string text) => value.Append (text);

		public override string ToString () => value.ToString ();
	}
}
