/*
 * Activates the base lot named by lotId. Validate looks the lot up through BaseFacade and accepts
 * it only when its state is LotState.None and it is not locked; a wrong state is reported before a
 * lock. PreProcess then activates it locally, and the request PUTs an empty body to the lot's
 * activate path.
 */
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class ActivateLotCommand : CommandVoid
    {
        private string lotId;

        public ActivateLotCommand(string lotId)
        {
            this.lotId = lotId;
        }

        protected override Validation Validate()
        {
            var lot = BaseFacade.Instance.GetLot(lotId);
            if (lot.State != LotState.None)
            {
                return new Validation(RejectCause.InvalidState);
            }
            
            if (lot.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            
            return Validation.Ok;
        }
        
        protected override void PreProcess()
        {
            BaseFacade.Instance.ActivateLot(lotId);
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/lots/{0}/activate", lotId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
