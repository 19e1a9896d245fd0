/*
 * Holds a product price, built either from a JSON price node or from explicit values.
 */
using SimpleJSON;

namespace Game.Shop.Products
{
    public class ProductCost
    {
        public ProductCost(JSONNode priceNode)
        {
            Currency = priceNode["currency"].Value;
            // For {"currency":"USD","amount":"1.99"} this gives Value 1.99m and FormattedValue
            // "1.99", the amount's raw text.
            Value = priceNode["amount"].AsDecimal;
            FormattedValue = priceNode["amount"].Value;
        }
        
        public ProductCost(string currency, decimal value, string formattedValue)
        {
            Currency = currency;
            Value = value;
            FormattedValue = formattedValue;
        }

        public string Currency { get; private set; }

        public decimal Value { get; private set; }

        public string FormattedValue { get; private set; }
    }
}
