using System.Text;

namespace System
{
	internal static class StringUtils
	{
		const string CHARACTERS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		static readonly Random random = new Random();

		/// <summary>
		/// A string of letters and digits, at least minLength and at most maxLength long.
		/// </summary>
		internal static string RandomString(int minLength, int maxLength)
		{
			var builder = new StringBuilder();

			lock (random)
			{
				var length = random.Next(minLength, maxLength + 1);

				for (var i = 0; i < length; i++)
					builder.Append(CHARACTERS[random.Next(CHARACTERS.Length)]);
			}

			return builder.ToString();
		}
	}
}
