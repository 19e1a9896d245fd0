/*
 * Describes the request that loads the current user's shop catalogue for one market.
 * HandleResponse reads two arrays from the reply: "hc" entries become hard-currency products of
 * the requested market, and "sc" entries become soft-currency products of the ValdelinStore
 * market. Connection errors use ForceConnectionRetry here, unlike the single-product handler's
 * AskConnectionRetry; server errors abort.
 */
using System.Collections.Generic;
using Game.Api;
using Game.Facades;
using Game.Settings;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Shop.Handlers
{
    public class GetProductsHandler : IRequestHandler<List<ShopProduct>>
    {
        private Market market;

        public GetProductsHandler(Market market)
        {
            this.market = market;
        }

        private PlayerFacade PlayerFacade => PlayerFacade.Instance;

        public string Description => "Get " + market + " products";

        public bool Enqueue => true;

        public IHttpRequest CreateRequest()
        {
            var url = HttpUtils.AppendPath(GameSettings.TargetUrl,
                string.Format("users/{0}/shop/{1}", PlayerFacade.GetUserId(), market.Id));
            var request = HttpRequestFactory.Get(url);
            request.SetHeader("Weldaza-Access-Token", PlayerFacade.GetUserToken());
            return request;
        }

        public List<ShopProduct> HandleResponse(IHttpResponse response)
        {
            var products = new List<ShopProduct>();
            // A null body becomes an empty object, which produces an empty list.
            var json = JSON.Parse(response.Text ?? "{}");
            // AsArray gives null when "hc" is missing or not an array, and that section is then
            // skipped.
            var hcProducts = json["hc"].AsArray;
            if (hcProducts != null)
            {
                foreach (JSONNode productNode in hcProducts)
                {
                    products.Add(new ShopProduct(ProductItem.HardCurrency, market, productNode));
                }
            }

            // Soft-currency products always get ValdelinStore, whatever market was requested; they
            // follow all hard-currency products in the list.
            var scProducts = json["sc"].AsArray;
            if (scProducts != null)
            {
                foreach (JSONNode productNode in scProducts)
                {
                    products.Add(new ShopProduct(ProductItem.SoftCurrency, Markets.Market.ValdelinStore, productNode));
                }
            }

            return products;
        }

        public AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            return RequestHandlerHelper.ForceConnectionRetry();
        }

        public AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Abort();
        }
    }
}
