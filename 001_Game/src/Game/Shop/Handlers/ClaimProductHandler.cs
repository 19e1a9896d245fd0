/*
 * Describes the request that claims a purchased product from the game server for the current user.
 * CreateRequest posts the product id and receipt payload to the market's reclaim path.
 * HandleResponse turns the reply's "effects" array into IEffect objects. Errors are routed to
 * RequestHandlerHelper: server errors abort and connection errors ask to retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Api;
using Game.Api.Effects;
using Game.Facades;
using Game.Settings;
using Game.Shop.Transactions;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Shop.Handlers
{
    
    public class ClaimProductHandler : IRequestHandler<List<IEffect>>
    {
        private Transaction transaction;

        /// <summary>
        /// Fixed at construction, so every request this handler creates carries the same request id
        /// header.
        /// </summary>
        private string requestId;

        public ClaimProductHandler(Transaction transaction)
        {
            this.transaction = transaction;
            this.requestId = GenerateRequestId();
        }

        private PlayerFacade PlayerFacade => PlayerFacade.Instance;

        public string Description => "Claim product " + transaction.ProductId;

        public bool Enqueue => true;

        private string GenerateRequestId()
        {
            // Transaction id, a dash and a random non-negative int in hexadecimal, for example
            // "T42-1A2B3C".
            return transaction.TransactionId + "-" + new Random().Next().ToString("X");
        }

        public IHttpRequest CreateRequest()
        {
            // The path becomes users/{userId}/shop/{market id}/reclaim, for example
            // users/7/shop/android/reclaim for Google Play.
            var url = HttpUtils.AppendPath(GameSettings.TargetUrl, string.Format("users/{0}/shop/{1}/reclaim", PlayerFacade.GetUserId(), transaction.Market.Id));
            JSONClass body = new JSONClass();
            body.Add("productId", transaction.ProductId);
            body.Add("data", transaction.Receipt.Payload);
            IHttpRequest request = HttpRequestFactory.Post(url, body);
            request.SetHeader("Weldaza-Request-Id", requestId);
            request.SetHeader("Weldaza-Access-Token", PlayerFacade.GetUserToken());
            return request;
        }

        public List<IEffect> HandleResponse(IHttpResponse response)
        {
            // A null body is parsed as an empty object, so a missing effects entry yields an empty
            // list instead of an error.
            var json = JSONNode.Parse(response.Text ?? "{}");
            var effects = json["effects"];
            return effects != null ? EffectsParser.Instance.Parse(effects.AsArray).ToList() : new List<IEffect>();
        }
        public AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Abort();
        }

        public AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            return RequestHandlerHelper.AskConnectionRetry();
        }
    }
}
