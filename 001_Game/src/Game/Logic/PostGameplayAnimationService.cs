/*
 * After a challenge, chooses what to animate from the ChallengeResult. Stage challenges run the
 * configured "MapPostChallenge" task, random challenges run the reward task whose name the caller
 * passes, and any other result animates nothing. Two public flags report progress to callers that
 * poll. PostChallengeActionsStarted is set once a path is chosen. PostChallengeActionsFinished is
 * set when the task's status completes, or at once when nothing runs. Nothing here sets either
 * flag back to false. The finish callback runs only after a task completes, never on the paths
 * that skip animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Data.FreeMode;
using Game.Facades;
using Game.GameData;
using Game.Metrics;
using Game.PlayerData;
using Game.PowerUp.Domain;
using Game.Utils;
using Game.Map;
using UnityEngine;

namespace Game.Logic
{
    public class PostGameplayAnimationService
    {
        private Map.IMapController _mapController;

        public bool PostChallengeActionsStarted { get; private set; }
        public bool PostChallengeActionsFinished { get; private set; }

        public void ExecutePostChallengeAnimations(ChallengeResult result, Action onFinishPostChallengeAnimations,
            string randomRewardAnimationTaskName, List<IslandController> islandControllers = null)
        {
            if (result.IsStageChallenge())
            {
                ExecuteStagePostChallengeAnimations(result.Won, result.ChallengeDefinition, islandControllers,
                    onFinishPostChallengeAnimations, result.Effects);
            }
            else if (result.IsRandomChallenge())
            {
                ExecuteHypercubePostChallengeAnimations(result.Effects, result.ChallengeDefinition,
                    onFinishPostChallengeAnimations, randomRewardAnimationTaskName);
            }
            else
            {
                // No animation for this kind of challenge, so both flags are set together.
                PostChallengeActionsStarted = true;
                PostChallengeActionsFinished = true;
            }
        }

        private void ExecuteStagePostChallengeAnimations(bool won,
            ChallengeDefinition challenge,
            List<IslandController> islandControllers,
            Action animationsFinishCallback, List<IEffect> resultEffects)
        {
            var stageChallenge = (StageChallengeDefinition) challenge;
            var stageData = stageChallenge.Stage;

            // When the map is not animated, both flags are set at once and the callback is not
            // called.
            if (!AnimateMapPostChallenge(won, stageChallenge.IsRebuild, stageData))
            {
                PostChallengeActionsStarted = true;
                PostChallengeActionsFinished = true;
                return;
            }

            var unlockedIsland = HasUnlockedIsland(challenge);

            SendEvent(unlockedIsland, stageData);

            // Picks the first UnlockPowerUp effect. When there is none, the type stays NotHandled
            // and hasPowerUp is false.
            IEffect unlockPowerUpEffect =
                resultEffects.FirstOrDefault(effect => effect is UnlockPowerUp);
            PowerUpType powerUpType = PowerUpType.NotHandled;
            if (unlockPowerUpEffect is UnlockPowerUp)
            {
                powerUpType = ((UnlockPowerUp) unlockPowerUpEffect).Type;
            }

            // Values handed to the configured task. targetStage is the next stage number,
            // isFirstGame stays true until the tutorial is completed, and hasXPEffect is forced
            // false on rebuilds. mapController is whatever SetMapController last stored, or null
            // before any call.
            var postChallengeTaskParameters = new
            {
                formattedTextId = DialoguesIdHelper.GetFormattedTextId(challenge, "{0}_ended"),
                islandNumber = stageData.Island.Number,
                targetStage = stageData.Number + 1,
                isFirstGame = !AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial(),
                hasXPEffect = !stageChallenge.IsRebuild && HasXPEffect(resultEffects),
                unlockedIsland = unlockedIsland,
                controllers = islandControllers,
                mapController = _mapController,
                hasPowerUp = powerUpType != PowerUpType.NotHandled,
                powerUpTypeString = powerUpType.ToString()
            };
            // The returned status is polled by WaitPostChallengeTaskEnd on the shared coroutine
            // runner, which then sets the finished flag and calls the callback.
            var status = TaskConfiguredManager.Instance.Execute("MapPostChallenge",
                postChallengeTaskParameters);
            (MonoBehaviourSingleton<Game.Utils.CoroutineRunner>.Instance as MonoBehaviour).StartCoroutine(WaitPostChallengeTaskEnd(status, animationsFinishCallback));
            // StartCoroutine runs the coroutine up to its first yield at once. If the task is
            // already complete, the callback has run before this flag is set.
            PostChallengeActionsStarted = true;
        }

        private bool HasXPEffect(List<IEffect> resultEffects)
        {
            // An XP effect means any SetLevel in the effects.
            return resultEffects.Find(e => e is SetLevel) != null;
        }

        private bool HasUnlockedIsland(ChallengeDefinition challengeDefinition)
        {
            // A rebuild never counts as unlocking. Otherwise the island numbered one above the
            // stage's island must exist, be unlocked and not yet be activated, so a stage on
            // island 3 checks island 4.
            if (challengeDefinition is StageChallengeDefinition {IsRebuild: true}) return false;

            var stageChallenge = (StageChallengeDefinition) challengeDefinition;
            var nextIsland = AbstractFacade<MapFacade>.Instance.GetIsland(stageChallenge.Stage.Island.Number + 1);

            return nextIsland != null && !nextIsland.IsLocked && !nextIsland.IsActivated;
        }

        private static bool AnimateMapPostChallenge(bool won, bool isReplay,
            Stage stageData)
        {
            // Animates only a complete stage, and a rebuild only when it was won. A completed
            // stage that is not a rebuild animates whether it was won or lost.
            if (!stageData.IsComplete()) return false;
            if (isReplay && !won) return false;

            return true;
        }

        private static void SendEvent(bool unlockedIsland, Stage stage)
        {
            if (unlockedIsland)
            {
                // The island completion event carries the island number and the current soft
                // currency balance.
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_ISLAND_COMPLETED, MetricsDataGenerator.DataForIslandCompleted(stage.Island.Number, AbstractFacade<WalletFacade>.Instance.GetSoftCurrency()));
            }
        }

        private void ExecuteHypercubePostChallengeAnimations(List<IEffect> effects,
            ChallengeDefinition challenge, Action animationsFinishCallback, string randomRewardAnimationTaskName)
        {
            // When PlayerFacade's IsFirstHypercubePlayed is true, or there are no effects, no
            // reward task runs. Only the finished flag is set, without the callback.
            if (IsFirstHypercubePlayed() || effects == null)
            {
                PostChallengeActionsFinished = true;
            }
            else
            {
                // The reward task receives the challenge's blueprint ID and version.
                var status = TaskConfiguredManager.Instance.Execute(randomRewardAnimationTaskName,
                    new { challenge.BlueprintId, challenge.BlueprintVersion });

                (MonoBehaviourSingleton<Game.Utils.CoroutineRunner>.Instance as MonoBehaviour).StartCoroutine(WaitPostChallengeTaskEnd(status, animationsFinishCallback));
            }

            PostChallengeActionsStarted = true;
        }

        private System.Collections.IEnumerator WaitPostChallengeTaskEnd(TaskStatus status,
            Action animationsFinishCallback)
        {
            // Checked once per frame until the task reports completion.
            while (!status.Completed)
            {
                yield return null;
            }

            PostChallengeActionsFinished = true;
            animationsFinishCallback.Invoke();
        }

        private bool IsFirstHypercubePlayed()
        {
            return AbstractFacade<PlayerFacade>.Instance.IsFirstHypercubePlayed();
        }

        public void ExecuteFreeModeRewardAnimation(FreeModeResult freeModeResult, string freeModeRewardAnimation)
        {
            // Runs the reward task untracked, so neither flag nor any callback is touched.
            TaskConfiguredManager.Instance.Execute(freeModeRewardAnimation,
                new { freeModeResult.BlueprintId, freeModeResult.BlueprintVersion });
        }

        public void SetMapController(Map.IMapController mapController)
        {
            // The controller is read when the stage task parameters are built. It must therefore
            // be set before ExecutePostChallengeAnimations for it to be passed on.
            _mapController = mapController;
        }
    }
}
