/*
 * Defines a closed set of store markets as static instances of a sealed class with a private
 * constructor. No other instances can exist, so comparing by reference, as MarketSettings does,
 * identifies a market.
 */
namespace Game.Shop.Markets
{
    public sealed class Market
    {
        public static readonly Market ValdelinStore = new Market("valdelin", "ValdelinStore", false);
        /// <summary>
        /// Id is the segment used in shop URL paths, Name is what ToString returns, and the flag
        /// sets Profitable.
        /// </summary>
        public static readonly Market GoogleStore = new Market("android", "GooglePlay", true);
        public static readonly Market AppleStore = new Market("ios", "AppleAppStore", true);
        public static readonly Market AmazonStore = new Market("amazon", "AmazonApps", true);
        public static readonly Market None = new Market("none", "NoneStore", false);

        private Market(string id, string name, bool profitable)
        {
            Id = id;
            Name = name;
            Profitable = profitable;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public bool Profitable { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
