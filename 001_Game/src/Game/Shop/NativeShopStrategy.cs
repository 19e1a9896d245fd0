using System;
using System.Collections.Generic;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Strategies;
using Game.Shop.Transactions;
using Game.Utils;

namespace Game.Shop
{
    public class NativeShopStrategy : IShopStrategy
    {
        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;

        public bool Supports(Market market)
        {
            return market.Profitable && market == MarketSettings.NativeMarket;
        }

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            return new AsyncResult<List<ShopProduct>>("store.unavailable", "No app store is set up");
        }

        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            return new AsyncResult<ShopProduct>("store.unavailable", "No app store is set up");
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            return new AsyncResult<Transaction>("store.unavailable", "No app store is set up");
        }

        public void Confirm(Transaction transaction)
        {
        }
    }
}
