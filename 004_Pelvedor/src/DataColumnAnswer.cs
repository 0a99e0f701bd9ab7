namespace Pelvedor
{
	/// <summary>
	/// The answer a survey result column holds and its order.
	/// </summary>
	class DataColumnAnswer
	{
		internal string Answer;

		internal int Order;
	}
}
