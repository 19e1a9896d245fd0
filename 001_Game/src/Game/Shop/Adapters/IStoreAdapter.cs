/*
 * Store contract: names its market and turns a payload into a receipt.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;

namespace Game.Shop.Adapters
{
    public interface IStoreAdapter
    {
        Market Market { get; }
        Receipt Parse(string payload);
    }
}
