/*
 * Command that activates an island. Before sending, it rejects islands that are not Available or
 * are locked. Its PreProcess step calls Activate on the local island model, and the request is an
 * empty-bodied PUT to the island's activate endpoint.
 */
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Worlds
{
    public class ActivateIslandCommand : CommandVoid
    {
        private string islandId;

        public ActivateIslandCommand(string islandId)
        {
            this.islandId = islandId;
        }

        protected override Validation Validate()
        {
            Island island = MapFacade.Instance.GetIsland(islandId);
            // The state check comes before the lock check, so an island that is both unavailable
            // and locked is reported as InvalidState.
            if (island.State != IslandState.Available)
            {
                return new Validation(RejectCause.InvalidState);
            }
            if (island.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            return Validation.Ok;
        }
        
        protected override void PreProcess()
        {
            Island island = MapFacade.Instance.GetIsland(islandId);
            island.Activate();
        }

        public override IHttpRequest CreateRequest()
        {
            // The island id fills the {0} slot of the URL template.
            string url = GetUrl("users/{userId}/islands/{0}/activate", islandId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
