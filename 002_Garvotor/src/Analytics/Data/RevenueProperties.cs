/*
 * Immutable value object carrying one purchase's details for revenue tagging: product id,
 * quantity, price, receipt and receipt signature. The constructor is private, so the static With
 * factory is the only way to build one, with price defaulting to 0 and receipt and signature to
 * null.
 */
namespace Garvotor.Analytics.Data
{
    public class RevenueProperties
    {
        private RevenueProperties(string productId, int quantity, double price, string receipt, string receiptSignature)
        {
            ProductId = productId;
            Quantity = quantity;
            Price = price;
            Receipt = receipt;
            ReceiptSignature = receiptSignature;
        }

        public string ProductId { get; private set; }
        public int Quantity { get; private set; }
        public double Price { get; private set; }
        public string Receipt { get; private set; }
        public string ReceiptSignature { get; private set; }

        public static RevenueProperties With(string productId, int quantity, double price = 0, string receipt = null, string receiptSignature = null)
        {
            return new RevenueProperties(productId, quantity, price, receipt, receiptSignature);
        }
    }
}
