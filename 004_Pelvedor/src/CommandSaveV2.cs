using System;

namespace Pelvedor
{
	/// <summary>
	/// The account settings of a purchase: whether users must, may or never log in.
	/// </summary>
	internal class CommandSaveV2 : ApplicationItem
	{
		internal AccountOption UserLoginOption
		{
			get
			{
				AccountOption option;
				return System.Enum.TryParse(this["UserLoginOption"], true, out option) ? option : AccountOption.Never;
			}
		}
	}
}
