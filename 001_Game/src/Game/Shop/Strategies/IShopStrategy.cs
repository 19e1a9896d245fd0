/*
 * Contract for one shop backend: which markets it handles, initializing and fetching products,
 * buying, confirming transactions and announcing pending purchases.
 */
using System;
using System.Collections.Generic;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Transactions;
using Game.Utils;

namespace Game.Shop.Strategies
{
    public interface IShopStrategy
    {
        event EventHandler<PendingPurchaseEventArgs> pendingPurchase;
        bool Supports(Market market);
        AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products);
        AsyncResult<ShopProduct> FetchProduct(ShopProduct product);
        AsyncResult<Transaction> Purchase(ShopProduct product);
        void Confirm(Transaction transaction);
    }
}
