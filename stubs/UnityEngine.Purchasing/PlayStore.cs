// The Unity IAP stand-in's store (no real library; see README): Google Play as this app's listing there and its payments. It sells the
// products below at their prices and declines every payment, unless a test's own call has set it to pay; a paid purchase comes with a
// Google Play receipt signed with the store's key, which the server stand-in checks, and stays unfinished until the game confirms it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityStandIn
{
    internal static class PlayStore
    {
        internal const string SigningKey = "valdelin-play-store-stand-in";

        private static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>
        {
            { "gems_small", 1.99m }, { "gems_big", 9.99m }, { "gems_big_promo", 7.99m }
        };

        internal static readonly List<Product> Unconfirmed = new List<Product>();

        // Set by tests only: nothing in the game, the host or the settings reaches it.
        internal static bool PaysPurchases;

        internal static Product Listing(ProductDefinition definition)
        {
            decimal price;
            return new Product(definition, Prices.TryGetValue(definition.id, out price)
                ? new ProductMetadata("€" + price.ToString("0.00", CultureInfo.InvariantCulture), price, "EUR")
                : null);
        }

        internal static bool Charge(Product product)
        {
            if (!PaysPurchases) return false;
            var orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
            var purchase = new JObject
            {
                ["orderId"] = orderId, ["packageName"] = Application.identifier, ["productId"] = product.definition.id,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["purchaseState"] = 0, ["purchaseToken"] = Guid.NewGuid().ToString("N")
            }.ToString(Newtonsoft.Json.Formatting.None);
            var payload = new JObject { ["json"] = purchase, ["signature"] = Sign(purchase) }.ToString(Newtonsoft.Json.Formatting.None);
            product.transactionID = orderId;
            product.receipt = new JObject { ["Store"] = "GooglePlay", ["TransactionID"] = orderId, ["Payload"] = payload }.ToString(Newtonsoft.Json.Formatting.None);
            Unconfirmed.Add(product);
            return true;
        }

        internal static string Sign(string purchase)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SigningKey)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(purchase)));
        }
    }
}
