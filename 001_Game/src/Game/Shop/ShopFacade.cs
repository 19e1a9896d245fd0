/*
 * Drives the shop: it fetches the product catalog for the native market from the server,
 * initializes it through the strategy from ShopStrategyFactory, and caches the result for filtered
 * gem and coin lists. Buying runs the strategy's purchase, then claims the transaction with the
 * server, applies the returned effects, confirms it with the strategy and bumps the player's
 * purchase counters. Purchases that the strategy reports as pending go through the same claim
 * path. All steps run as coroutines on GameInstances.coroutineRunner and report through
 * AsyncResult objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Api.Effects;
using Game.Facades;
using Game.Shop.Events;
using Game.Shop.Handlers;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Strategies;
using Game.Shop.Transactions;
using Game.Utils;

namespace Game.Shop
{
    public class ShopFacade : AbstractFacade<ShopFacade>
    {
        private readonly IShopStrategy _strategy;
        /// <summary>
        /// Null until a catalog load succeeds; afterwards it holds the initialized products.
        /// </summary>
        private List<ShopProduct> _products;

        public ShopFacade()
        {
            _strategy = new ShopStrategyFactory().CreateStrategy();
            _strategy.pendingPurchase += OnPendingPurchase;
        }

        public AsyncResult<List<ShopProduct>> GetProducts()
        {
            // Always reloads from the server and replaces the cache; only the filtered getters
            // reuse it.
            var result = new AsyncResult<List<ShopProduct>>();
            GameInstances.coroutineRunner.StartCoroutine(LoadProducts(result));
            return result;
        }

        public AsyncResult<List<ShopProduct>> GetGemsProducts()
        {
            return GetProducts(ProductItem.HardCurrency);
        }

        public AsyncResult<List<ShopProduct>> GetCoinsProducts()
        {
            return GetProducts(ProductItem.SoftCurrency);
        }

        public AsyncResult<List<IEffect>> Buy(ShopProduct product)
        {
            var result = new AsyncResult<List<IEffect>>();
            GameInstances.coroutineRunner.StartCoroutine(BuyProduct(product, result));
            return result;
        }

        private AsyncResult<List<ShopProduct>> GetProducts(ProductItem item)
        {
            var result = new AsyncResult<List<ShopProduct>>();
            GameInstances.coroutineRunner.StartCoroutine(FilterProducts(item, result));
            return result;
        }

        private IEnumerator FilterProducts(ProductItem item, AsyncResult<List<ShopProduct>> result)
        {
            // Loads only when nothing is cached yet; two calls made before the first load ends
            // each start their own load.
            if (_products == null)
            {
                var load = GetProducts();
                yield return load;
                if (load.Failed)
                {
                    result.SetError(load.ErrorCode, load.ErrorMessage);
                    yield break;
                }
            }
            // Filters the cached list by item, so gems and coins come from the same catalog.
            result.FillData(_products.Where(product => product.Item == item).ToList());
        }

        private IEnumerator LoadProducts(AsyncResult<List<ShopProduct>> result)
        {
            var request = GameInstances.requestsManager.SendRequest(new GetProductsHandler(MarketSettings.NativeMarket));
            yield return request;
            if (request.Failed)
            {
                result.SetError(request.ErrorCode, request.ErrorMessage);
                yield break;
            }
            // Server products go through the strategy before caching; a failure at either step
            // leaves the cache as it was.
            var init = _strategy.InitProducts(request.Data);
            yield return init;
            if (init.Failed)
            {
                result.SetError(init.ErrorCode, init.ErrorMessage);
                yield break;
            }
            _products = init.Data;
            result.FillData(_products);
        }

        private IEnumerator BuyProduct(ShopProduct product, AsyncResult<List<IEffect>> result)
        {
            var purchase = _strategy.Purchase(product);
            yield return purchase;
            if (purchase.Failed)
            {
                result.SetError(purchase.ErrorCode, purchase.ErrorMessage);
                yield break;
            }
            var claim = Claim(purchase.Data);
            yield return claim;
            if (claim.Failed)
            {
                result.SetError(claim.ErrorCode, claim.ErrorMessage);
                yield break;
            }
            var playerFacade = AbstractFacade<PlayerFacade>.Instance;
            playerFacade.IncrementPurchases();
            // Counters move only after the claim succeeds; the profitable count also needs a
            // profitable market.
            if (product.Market.Profitable)
                playerFacade.IncrementProfitablePurchases();
            result.FillData(claim.Data);
        }

        private AsyncResult<List<IEffect>> Claim(Transaction transaction)
        {
            var result = new AsyncResult<List<IEffect>>();
            GameInstances.coroutineRunner.StartCoroutine(ClaimTransaction(transaction, result));
            return result;
        }

        private IEnumerator ClaimTransaction(Transaction transaction, AsyncResult<List<IEffect>> result)
        {
            // An already claimed transaction is only confirmed, with no effects, so its rewards
            // are not applied a second time.
            if (transaction.Claimed)
            {
                _strategy.Confirm(transaction);
                result.FillData(new List<IEffect>());
                yield break;
            }
            var claim = GameInstances.requestsManager.SendRequest(new ClaimProductHandler(transaction));
            yield return claim;
            if (claim.Failed)
            {
                result.SetError(claim.ErrorCode, claim.ErrorMessage);
                yield break;
            }
            // Effects are applied and the transaction marked claimed before Confirm; a failed
            // claim leaves it unclaimed and unconfirmed.
            claim.Data.ForEach(effect => effect.Apply());
            transaction.Claimed = true;
            _strategy.Confirm(transaction);
            result.FillData(claim.Data);
        }

        private void OnPendingPurchase(object sender, PendingPurchaseEventArgs args)
        {
            // The claim's result is not kept, and pending purchases do not change the player's
            // purchase counters.
            Claim(args.Transaction);
        }
    }
}
