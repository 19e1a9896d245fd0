/*
 * Activates a base patch. Validate checks, in order, that the patch exists, is in PatchState.None,
 * is unlocked and, if it has a cost, that the cost is affordable; the first failing check decides
 * the reject cause. PreProcess fetches the patch again and calls its Activate, and the request
 * PUTs an empty body to the patch's activate path.
 */
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class ActivatePatchCommand : CommandVoid
    {
        private string patchId;

        public ActivatePatchCommand(string patchId)
        {
            this.patchId = patchId;
        }

        protected override Validation Validate()
        {
            var patch = BaseFacade.Instance.GetPatch(patchId);
            if (patch == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }

            if (patch.State != PatchState.None)
            {
                return new Validation(RejectCause.InvalidState);
            }

            if (patch.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }

            // A null Cost skips the affordability check, so only patches that carry a cost can be
            // rejected with CantAfford.
            if (patch.Cost != null && !patch.Cost.CanAfford())
            {
                return new Validation(RejectCause.CantAfford);
            }

            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var patch = BaseFacade.Instance.GetPatch(patchId);
            patch.Activate();
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/patches/{0}/activate", patchId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
