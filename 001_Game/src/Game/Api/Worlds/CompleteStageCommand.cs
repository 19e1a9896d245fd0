/*
 * Reports a finished stage run to the server and applies the result to the local stage. The
 * request body carries the run's time, misses, glitches, max streak and placed voxel count. The
 * response is mapped to a grade, a built count and a list of effects. PostProcess stores the
 * server's grade on the stage, builds new stats from the locally recorded run, and marks the stage
 * complete.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Data.Challenge;
using Game.Facades;
using Game.GameData;
using Game.PlayerData;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Worlds
{
    public class CompleteStageCommand : Command<CompleteStageResponse>
    {
        /// <summary>
        /// Filled with a copy of the effects each time GetEffects runs.
        /// </summary>
        private List<IEffect> data;
        private readonly StageCompletedData _stageCompletedData;

        public CompleteStageCommand(StageCompletedData stageCompletedData)
        {
            _stageCompletedData = stageCompletedData;
        }

        protected override void PreProcess()
        {
        }
        
        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/stages/{0}/complete", _stageCompletedData.StageId);
            JSONClass body = CreateRequestBody();

            return HttpRequestFactory.Put(url, body);
        }

        /// <summary>
        /// Each metric is wrapped in a JSONData, and the voxel total is sent under the key
        /// "placed".
        /// </summary>
        public JSONClass CreateRequestBody()
        {
            JSONClass body = new JSONClass();
            body.Add("seconds", new JSONData(_stageCompletedData.Seconds));
            body.Add("missed", new JSONData(_stageCompletedData.Missed));
            body.Add("glitches", new JSONData(_stageCompletedData.Glitches));
            body.Add("maxStreak", new JSONData(_stageCompletedData.MaxStreak));
            body.Add("placed", new JSONData(_stageCompletedData.TotalVoxels));
            return body;
        }

        protected override CompleteStageResponse MapResponse(JSONNode response)
        {
            // Effects are turned into a List here, so the response holds its own list apart from
            // the enumerable that GetEffects returns.
            return new CompleteStageResponse(response["grade"].AsInt, response["builtCount"].AsInt, GetEffects(response).ToList());
        }

        /// <summary>
        /// Copies each base effect into the data field, then returns the original enumerable. The
        /// caller enumerates that enumerable again.
        /// </summary>
        protected override IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            IEnumerable<IEffect> effects = base.GetEffects(response);
            data = new List<IEffect>();
            foreach (IEffect effect in effects)
            {
                data.Add(effect);
            }
            return effects;
        }

        protected override void PostProcess(CompleteStageResponse data)
        {
            Stage stage = MapFacade.Instance.GetStage(_stageCompletedData.StageId);
            stage.SetGrade(data.Grade);
            // The built count comes from the stage's previous stats plus one, not from the
            // response's BuiltCount. For example, a stage whose stats showed 3 builds is stored
            // with 4.
            StageStats stats = new StageStats(_stageCompletedData.Seconds, _stageCompletedData.Glitches, _stageCompletedData.Missed, _stageCompletedData.TotalVoxels, _stageCompletedData.MaxStreak, stage.Stats.BuiltCount + 1);
            stage.SetStats(stats);
            stage.Complete();   
        }
    }

    /// <summary>
    /// Plain result of a stage completion: the grade and built count from the server, plus the
    /// effects the response produced.
    /// </summary>
    public class CompleteStageResponse
    {
        public int Grade;
        public int BuiltCount;
        public List<IEffect> Effects;

        public CompleteStageResponse(int grade, int builtCount, List<IEffect> effects)
        {
            Effects = effects;
            Grade = grade;
            BuiltCount = builtCount;
        }
    }
}
