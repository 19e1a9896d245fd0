/*
 * Command that activates a stage. Validation rejects a stage that is unknown, locked, or that has
 * a cost the player cannot afford, in that order. PreProcess calls Activate on the local stage,
 * and the request is an empty-bodied PUT to the stage's activate endpoint.
 */
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Worlds
{
    public class ActivateStageCommand : CommandVoid
    {
        private string stageId;

        public ActivateStageCommand(string stageId)
        {
            this.stageId = stageId;
        }
        protected override Validation Validate()
        {
            Stage stage = MapFacade.Instance.GetStage(stageId);
            // The null check must come first, because the lock and cost checks both dereference
            // the stage.
            if (stage == null)
            {
                return new Validation(RejectCause.NotAllowed);
            }
            if (stage.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            // A null Cost means the stage is free, so only a stage with a cost is tested against
            // the player's resources.
            if (stage.Cost != null && !stage.Cost.CanAfford())
            {
                return new Validation(RejectCause.CantAfford);
            }
            return Validation.Ok;
        }
        
        protected override void PreProcess()
        {
            Stage stage = MapFacade.Instance.GetStage(stageId);
            stage.Activate();
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/stages/{0}/activate", stageId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
