/*
 * Models a shop product parsed from a JSON node, with an optional promotion that swaps the id used
 * to buy it.
 */
using System;
using System.Collections.Generic;
using Game.Shop.Markets;
using SimpleJSON;

namespace Game.Shop.Products
{
    public class ShopProduct : IEquatable<ShopProduct>
    {
        public ShopProduct(ProductItem item, Market market, JSONNode productNode)
        {
            Id = productNode["id"].Value;
            Item = item;
            Quantity = productNode["quantity"].AsInt;
            Market = market;
            Cost = new ProductCost(productNode["cost"]);
            var promotionNode = productNode["promotion"];
            // Promo stays null unless the node has a "promotion" entry.
            if (promotionNode != null)
            {
                Promo = new Promotion(promotionNode);
            }
        }

        public string Id { get; private set; }

        public ProductItem Item { get; private set; }

        public int Quantity { get; private set; }

        public Market Market { get; private set; }

        public ProductCost Cost { get; private set; }

        /// <summary>
        /// Not set by the constructor; it stays null until assigned from outside.
        /// </summary>
        public ProductCost LocalizedCost { get; set; }

        public Promotion Promo { get; private set; }

        /// <summary>
        /// When a promotion exists the purchase uses the promotion's product id instead of the base
        /// Id.
        /// </summary>
        public string PurchaseId => Promo != null ? Promo.ProductId : Id;

        public IEnumerable<string> GetAllIds()
        {
            // Yields the base Id first, then the promotion id if one exists.
            yield return Id;
            if (Promo != null)
                yield return Promo.ProductId;
        }

        public bool Equals(ShopProduct other)
        {
            // Equality looks only at Id, so the same id in different markets or with different
            // prices counts as equal.
            return string.Equals(Id, other.Id);
        }
    }
}
