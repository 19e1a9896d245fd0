// The Unity IAP stand-in's own switch (no real library): the store answers unpaid unless a test sets PaysPurchases.
namespace UnityStandIn
{
    public static class Store
    {
        public static bool PaysPurchases { get; set; }
    }
}
