/*
 * Describes the request that fetches one shop product by id for the current user and market. The
 * reply is read as a single hard-currency ShopProduct. Connection errors ask for a retry and
 * server errors abort, both through RequestHandlerHelper.
 */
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

    public class GetProductByIdHandler : IRequestHandler<ShopProduct>
    {
        private Market market;
        private string productId;

        public GetProductByIdHandler(Market market, string productId)
        {
            this.market = market;
            this.productId = productId;
        }

        private PlayerFacade PlayerFacade => PlayerFacade.Instance;

        /// <summary>
        /// Market's ToString returns its Name, giving for example "Get GooglePlay product gems_10".
        /// </summary>
        public string Description => "Get " + market + " product " + productId;

        public bool Enqueue => true;

        public IHttpRequest CreateRequest()
        {
            // Path is users/{userId}/shop/{market id}/product/{productId}, with the access token
            // sent as a header.
            var url = HttpUtils.AppendPath(GameSettings.TargetUrl, string.Format("users/{0}/shop/{1}/product/{2}", PlayerFacade.GetUserId(), market.Id, productId));
            var request = HttpRequestFactory.Get(url);
            request.SetHeader("Weldaza-Access-Token", PlayerFacade.GetUserToken());
            return request;
        }

        public ShopProduct HandleResponse(IHttpResponse response)
        {
            var json = JSON.Parse(response.Text ?? "{}");
            // The whole reply is treated as one product node, always tagged HardCurrency and the
            // requested market.
            return new ShopProduct(ProductItem.HardCurrency, market, json);
        }
        public AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            return RequestHandlerHelper.AskConnectionRetry();
        }

        public AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Abort();
        }
    }
}
