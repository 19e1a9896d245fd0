/*
 * Presents several shop strategies as one, sending each call to a strategy that supports the
 * product's or transaction's market. When more than one supports a market, the earliest in the
 * list handles fetches, purchases and confirmations. Pending-purchase events from every inner
 * strategy are re-raised with this object as sender, so a single subscriber sees them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Strategies;
using Game.Shop.Transactions;
using Game.Utils;

namespace Game.Shop
{
    public class CompoundShopStrategy : IShopStrategy
    {
        private readonly List<IShopStrategy> _strategies;

        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;

        public CompoundShopStrategy(List<IShopStrategy> strategies)
        {
            _strategies = strategies;
            foreach (var strategy in _strategies)
            {
                strategy.pendingPurchase += OnPendingPurchase;
            }
        }

        public bool Supports(Market market)
        {
            return _strategies.Any(strategy => strategy.Supports(market));
        }

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            var result = new AsyncResult<List<ShopProduct>>();
            // Runs on GameInstances.coroutineRunner; the returned result is filled when InitAll
            // ends.
            GameInstances.coroutineRunner.StartCoroutine(InitAll(products, result));
            return result;
        }

        private IEnumerator InitAll(List<ShopProduct> products, AsyncResult<List<ShopProduct>> result)
        {
            var initialized = new List<ShopProduct>();
            // Strategies run one after another, each with only the products whose market it
            // supports; a product supported by several strategies is passed to each of them.
            foreach (var strategy in _strategies)
            {
                var supported = products.Where(product => strategy.Supports(product.Market)).ToList();
                if (supported.Count == 0)
                    continue;
                var init = strategy.InitProducts(supported);
                yield return init;
                // A failed strategy is skipped, so the overall result is always filled, possibly
                // with an empty list.
                if (init.Success)
                    initialized.AddRange(init.Data);
            }
            result.FillData(initialized);
        }

        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            var strategy = StrategyFor(product.Market);
            // With no matching strategy, the caller gets a result built with code "unsupported"
            // and a message naming the market.
            return strategy != null ? strategy.FetchProduct(product) : Unsupported<ShopProduct>(product.Market);
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            var strategy = StrategyFor(product.Market);
            return strategy != null ? strategy.Purchase(product) : Unsupported<Transaction>(product.Market);
        }

        public void Confirm(Transaction transaction)
        {
            var strategy = StrategyFor(transaction.Market);
            // A transaction whose market no strategy supports is ignored.
            if (strategy != null)
                strategy.Confirm(transaction);
        }

        private IShopStrategy StrategyFor(Market market)
        {
            return _strategies.FirstOrDefault(strategy => strategy.Supports(market));
        }

        private static AsyncResult<T> Unsupported<T>(Market market)
        {
            return new AsyncResult<T>("unsupported", "No shop strategy for market " + market);
        }

        private void OnPendingPurchase(object sender, PendingPurchaseEventArgs args)
        {
            if (pendingPurchase != null)
                pendingPurchase(this, args);
        }
    }
}
