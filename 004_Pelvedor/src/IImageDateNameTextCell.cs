using System;

namespace Pelvedor
{
	/// <summary>
	/// A cell that shows an image, a date, a name and a text (a message or post).
	/// </summary>
	internal interface IImageDateNameTextCell
	{
		void SetData(string image, DateTime date, string name, string text);
	}
}
