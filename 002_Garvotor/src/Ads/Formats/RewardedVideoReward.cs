/*
 * Immutable reward description: a type name and an amount, set at construction.
 */
namespace Garvotor.Ads.Formats
{
	public class RewardedVideoReward
	{
		public RewardedVideoReward(string type, double amount)
		{
			Type = type;
			Amount = amount;
		}

		public string Type { get; private set; }

		public double Amount { get; private set; }
	}
}
