/*
 * Counterpart of AddPendentAdCommand. PreProcess decrements the local pending-ad count, and the
 * request sends an empty JSON object with PUT instead of POST to the same pendent-ads path. Only
 * the HTTP method and the local step differ from the add command.
 */
using Game.Data.Player;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Ads
{
    public class DecreasePendentAdCommand : CommandVoid
    {
        private readonly PendingAdsService _pendingAdsService;

        public DecreasePendentAdCommand(PendingAdsService pendingAdsService)
        {
            _pendingAdsService = pendingAdsService;
        }

        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/pendent-ads");
            return HttpRequestFactory.Put(url, new JSONClass());
        }

        protected override void PreProcess()
        {
            _pendingAdsService.DecrementPendingAds();
        }
    }
}
