/*
 * Adds a timed rush mode to the voxel constructor. A chained streak rule is appended to the
 * challenge rules. When it completes, it is disabled, the rush button becomes ready and the game
 * resumes. StartRushMode swaps the streak rule for a rush rule, switches music, camera and screen,
 * hides the platform and tints all voxels one color. While the rush rule exists, UpdateHud drives
 * its bar and fades the platform in. Its completion removes it, restores music and colors, and
 * adds a fresh streak rule. Tweak values come from the player's definitions, with built-in
 * defaults.
 */
using System;
using System.Collections;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameModes.Mechanics;
using Game.Logic.Gameplay.GameRules;
using Game.Sound;
using Game.UI;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
	public class RushGameVoxelConstructor : GameVoxelConstructor
	{
		public bool IsInRushMode { get; private set; }

		private static ChainedStreakRule GetChainedStreakRule()
		{
			RushModeTweakDefinition tweak = GetRushModeTweakDefinition();
			return new ChainedStreakRule(tweak.StreakMaxDeltaTimeInSeconds, tweak.StreakAmount);
		}

		private GameRushModeRule GetRushModeRule()
		{
			RushModeTweakDefinition tweak = GetRushModeTweakDefinition();
			// A new rule is built on each call, seeded with the current total elapsed time.
			return new GameRushModeRule(tweak.RushDurationSeconds, GameStateData.TotalElapsedTime);
		}

		private static RushModeTweakDefinition GetRushModeTweakDefinition()
		{
			RushModeTweakDefinition tweak = AbstractFacade<PlayerFacade>.Instance.GetPlayer().GameplayTweakDefinitions.
				FirstOrDefault(definition => definition is RushModeTweakDefinition) as RushModeTweakDefinition;

			if (tweak != null)
				return tweak;
				
			// Fallback used when the player's definitions include none of this type.
			return new RushModeTweakDefinition(10, 0.5f, 3);
		}
		protected override void SetupCreatedVoxelColor(VoxelController controller)
		{
			// Voxels created during rush mode take the rush color instead of the base color setup.
			if(IsInRushMode)
				controller.TintColor(GetRushModeColor());
			else
				base.SetupCreatedVoxelColor(controller);
		}


		protected override IGameRule[] GetChallengeRules()
		{
			IGameRule[] rules = base.GetChallengeRules();
			// Grows the array by one so the streak rule follows the base rules, e.g. 3 base rules
			// become 4.
			Array.Resize(ref rules, rules.Length + 1);
			rules[rules.Length - 1] = GetChainedStreakRule();
			return rules;
		}

		protected override void UpdateHud()
		{
			base.UpdateHud();

			// The streak rule exists outside rush mode and the rush rule only inside it, so
			// normally just one of these two blocks runs. Each cast assumes the named module is a
			// RushModeModule.
			ChainedStreakRule streakRule = RulesManager.GetRuleByType<ChainedStreakRule>() as ChainedStreakRule;
			if (streakRule != null)
				(GameplayScreen.GetScreenModule(streakRule.GetScreenModuleName()) as RushModeModule).UpdateView(streakRule.GetCurrentStreak(),
					false, streakRule.GetRemainingTimeRatio (GameStateData), streakRule.GetStreakProgressRatio ());

			GameRushModeRule gameRushModeRule = RulesManager.GetRuleByType<GameRushModeRule>() as GameRushModeRule;
			if (gameRushModeRule != null) {
				// The rush bar shows the elapsed share, e.g. a remaining ratio of 0.75 fills it to
				// 0.25.
				float remainingTimeRatio = gameRushModeRule.GetRemainingTimeRatio (GameStateData);
				(GameplayScreen.GetScreenModule(gameRushModeRule.GetScreenModuleName()) as RushModeModule).UpdateView(0, true,
					1 - remainingTimeRatio, 1.0f);

				// Platform alpha tracks remaining time minus 0.2, e.g. 0.8 gives 0.6. Once the
				// ratio reaches 0.3 it stops updating, at about 0.1.
				if (remainingTimeRatio > 0.3f)
					UsherStrategy.GetPlatformController().SetAlpha(remainingTimeRatio - 0.2f);

				if (gameRushModeRule.GetRemainingTime(GameStateData) < 1f)
				{
					GameplayFacade.GetCamera().PlaySecondaryCameraExitRushModeFx();
					TaskConfiguredManager.Instance.Execute("FinishRushMode", new TaskParams<GameObject>(LevelContainer));
				}
			}
		}

		protected override void OnRuleCompleted(IGameRule completedRule)
		{
			base.OnRuleCompleted(completedRule);

			// A GameRushModeRule is handled only when its type is neither LEVEL_COMPLETE nor
			// RUSH_MODE; a RUSH_MODE rule that is not a streak rule does nothing here.
			if (completedRule.GetRuleType() == RuleType.Result.LEVEL_COMPLETE)
			    ResetVoxelColors();
			else if(completedRule.GetRuleType() == RuleType.Result.RUSH_MODE)
			{
				if (completedRule is ChainedStreakRule)
				{
					// The streak rule is only disabled here; StartRushMode removes it when rush
					// begins.
					completedRule.SetEnabled(false);
					EnableRushModeButton(completedRule);
					GameStateData.AddRushModeReadyCount();
					ResumeGame();
				}
			} else if (completedRule is GameRushModeRule) {
				completedRule.SetEnabled (false);
				RulesManager.RemoveRule(completedRule);
				FinishRushMode();
				ResumeGame();
			}
		}

		private void EnableRushModeButton(IGameRule gameRushModeRule)
		{
			if (gameRushModeRule != null)
			{
				RushModeModule module = GameplayScreen.GetScreenModule(gameRushModeRule.GetScreenModuleName()) as RushModeModule;
				module.SetReadyToStart();
			}
		}

		public void StartRushMode(){
			// The streak rule is taken out for the whole rush; FinishRushMode adds a new one.
			RemoveChainedStreakRule ();
			IsInRushMode = true;
			Debug.Log("!!!!!!! Start Rush Mode !!!!!!!!!");

			GameStateData.AddRushModeTriggeredCount();

			AudioClip rushModeMusic = Resources.Load<AudioClip>(string.Concat("AudioClips/Music/", "exploit_mode"));
            MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(rushModeMusic, true, 
				1.0f, false, 0.5f);
			
			GameplayScreen.StartRushMode();

            // The platform starts hidden; UpdateHud raises its alpha as time runs out.
            UsherStrategy.GetPlatformController().SetAlpha(0);
            GameplayFacade.GetCamera().ActivateRushMode(this);
            // The coroutine runs until its first wait, so the rule and task below start before the
            // voxels are tinted 0.1 seconds later.
            StartCoroutine(WaitAndTintVoxels());

			RulesManager.AddRule (GetRushModeRule ());
            TaskConfiguredManager.Instance.Execute("BeginRushMode", new TaskParams<GameObject>(AbstractFacade <GameplayFacade>.Instance.GetCamera().gameObject));
		}

		private void RemoveChainedStreakRule(){
			ChainedStreakRule gameRule = RulesManager.GetRuleByType<ChainedStreakRule> ();
			RulesManager.RemoveRule (gameRule);
		}

		private void FinishRushMode(){
			IsInRushMode = false;
            GameplayFacade.GetCamera().DeactivateRushMode(this);
            Debug.Log("!!!!!!! End Rush Mode !!!!!!!!!");
			// Random mode goes back to the "random" clip and stage challenges to the clip named
			// after the island id; other challenge types keep the rush music.
			if (LvlDefinition.ModelType == ChallengeDefinition.GameMode.RANDOM)
			{
				AudioClip createMusic = Resources.Load<AudioClip>(string.Concat("AudioClips/Music/", "random"));
                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(createMusic, true, 1.0f, false, 0.5f);
            }
			else if (LvlDefinition is StageChallengeDefinition)
			{
				string islandId = (LvlDefinition as StageChallengeDefinition).Stage.Island.Id;
				AudioClip musicLoaded = Resources.Load<AudioClip>(string.Concat("AudioClips/Music/", islandId));

                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(musicLoaded, true, 1.0f, false, 0.5f);
            }

			GameplayScreen.EndRushMode();
			// The correct-voxel streak count is cleared before the replacement streak rule is
			// added.
			GameStateData.ResetCorrectVoxelStreak();

			RulesManager.AddRule (GetChainedStreakRule ());
			ResetVoxelColors();
		}

		private IEnumerator WaitAndTintVoxels()
		{
			yield return new WaitForSeconds(0.1f);
			VoxelModelService.TintAllVoxels(GetRushModeColor(), this.ControllersMatrix, FloorVoxelsControllers);
		}

        private string GetRushModeColor()
        {
            // Used both for voxels created during rush and for the bulk tint at its start.
            return "#e5be01";
        }
	}
}
