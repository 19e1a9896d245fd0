/*
 * Reads a promotion's product id and its "off" value, as a float, from a JSON node.
 */
using SimpleJSON;

namespace Game.Shop.Products
{
    public class Promotion
    {
        public Promotion(JSONNode promotionNode)
        {
            ProductId = promotionNode["id"].Value;
            Discount = promotionNode["off"].AsFloat;
        }

        public string ProductId { get; private set; }

        public float Discount { get; private set; }
    }
}
