/*
 * Works out the store the build runs under from Unity IAP's StandardPurchasingModule, and builds a
 * link to the game's page in that store.
 */
using Game.Settings;
using UnityEngine.Purchasing;

namespace Game.Shop.Markets
{
    public class MarketSettings
    {
        public static Market NativeMarket
        {
            get
            {
                var module = StandardPurchasingModule.Instance();
                // Only the Amazon and Google Play app stores map to a Market; every other value,
                // including Apple, yields None.
                switch (module.appStore)
                {
                    case AppStore.AmazonAppStore:
                        return Market.AmazonStore;
                    case AppStore.GooglePlay:
                        return Market.GoogleStore;
                    default:
                        return Market.None;
                }
            }
        }

        public static string AppUrl
        {
            get
            {
                // Read once so the module is queried a single time per call.
                var marketSettings = NativeMarket;
                if (marketSettings == Market.GoogleStore)
                {
                    return "market://details?id=" + GameSettings.PackageName;
                }
                if (marketSettings == Market.AmazonStore)
                {
                    return "amzn://apps/android?p=" + GameSettings.PackageName;
                }
                if (marketSettings == Market.AppleStore)
                {
                    // The Apple link uses GameSettings.Identifier, while the Android stores use
                    // the package name.
                    return "itms-apps://itunes.apple.com/app/id" + GameSettings.Identifier;
                }

                // Any market without a store link falls back to a web search URL.
                return "https://www.google.com/#q=valdelin";
            }
        }
    }
}
