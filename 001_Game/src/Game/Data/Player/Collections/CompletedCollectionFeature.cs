/*
 * Feature name strings; passed as the feature argument of CompletedCollectionListener, each name
 * keeps its own record of notified collections.
 */
namespace Game.Data.Player.Collections
{
    public static class CompletedCollectionFeature
    {
        public const string SendCollectionFinishedEvent = "SendCollectionFinishedEvent";
        public const string ShowCompletedCollectionPopUp = "ShowCompletedCollectionPopUp";
    }
}
