/*
 * Fetches the server's stats for one stage and writes them onto the local stage model. It is
 * fire-and-forget, neither waiting for the response nor failing fast. The whole response node is
 * handed to the StageStats constructor for parsing.
 */
using Garvotor.Utils;
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Worlds
{
    public class UpdateStageStatsCommand : Command<StageStats>
    {
        private string stageId;

        public UpdateStageStatsCommand(string stageId)
        {
            this.stageId = stageId;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override bool FailFast
        {
            get { return false; }
        }
        
        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/stages/{0}/stats", stageId);
            return HttpRequestFactory.Get(url);
        }

        protected override StageStats MapResponse(JSONNode response)
        {
            return new StageStats(response);
        }

        protected override void PostProcess(StageStats data)
        {
            // The base PostProcess runs before the stage is updated, so any shared post-processing
            // still happens for this command.
            base.PostProcess(data);
            Stage stage = MapFacade.Instance.GetStage(stageId);
            stage.SetStats(data);
        }
    }
}
