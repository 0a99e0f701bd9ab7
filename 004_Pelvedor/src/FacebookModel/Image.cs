/*
 * Receives an image's address, height and width through write-only setters.
 */
using System.Drawing;

using Foundation;
namespace FacebookModel
{
	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	internal class Image
	{
		string _src;
		int _height;
		int _width;

		public string src {
			set {
				_src = value;
			}
		}
		/// <summary>
		/// Writes the same field as src, so whichever of the two is set last wins.
		/// </summary>
		public string source {
			set {
				_src = value;
			}
		}
		public int height {
			set {
				_height = value;

			}
		}
		public int width {
			set {
				_width = value;
			}
		}
	}
}
