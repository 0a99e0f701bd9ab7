using System.Collections.Generic;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// The loyalty programme each customer of the device takes part in.
	/// </summary>
	internal class LoyaltyProgrammeCache
	{
		internal static LoyaltyProgrammeCache Instance { get; } = new LoyaltyProgrammeCache();

		readonly Dictionary<string, LoyaltySetup> programmes = new Dictionary<string, LoyaltySetup>();

		/// <summary>
		/// The card shown on the screen takes part in the programme (once; later calls keep it).
		/// </summary>
		internal void AssignLoyaltyProgrammeToCustomer(CCCardController screen, LoyaltySetup setup)
		{
			var card = screen.CustomerCard;
			if (card == null || setup == null)
				return;
			lock (programmes)
				if (!programmes.ContainsKey(card))
					programmes[card] = setup;
		}

		/// <summary>
		/// The programme of the card; null when it takes part in none.
		/// </summary>
		internal LoyaltySetup ProgrammeOf(string card)
		{
			LoyaltySetup setup;
			lock (programmes)
				return card != null && programmes.TryGetValue(card, out setup) ? setup : null;
		}
	}
}
