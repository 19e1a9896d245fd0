// Stand-in for Unity IAP's UnityEngine.Purchasing.StandardPurchasingModule and AppStore: the module of the store the game targets, Google Play (Unity IAP stand-in, see README).
namespace UnityEngine.Purchasing
{
    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        CloudMoolah,
        SamsungApps,
        XiaomiMiPay,
        MacAppStore,
        AppleAppStore,
        WinRT,
        TizenStore,
        FacebookStore,
        fake
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule() { }

        public AppStore appStore
        {
            get { return AppStore.GooglePlay; }
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }
}
