/*
 * Builds the "IslandMap" group of a cheat panel and holds the handlers its buttons call.
 * AddCheatButtons registers buttons and text inputs with the base CheatHelper, then runs the
 * Set...Text methods so each label starts out matching the flags held on cheatTool. Each toggle
 * handler flips one cheatTool flag and rewrites the matching label. Other handlers read typed
 * values back from cheatUI by input name, so the names passed to AddInputText and
 * GetInputTextValue must match. The handlers that wipe data or complete stages end by restarting
 * the app through GameLogic.
 */
using System;
using System.Linq;
using Garvotor.Utils;
using Game.DailyReward.Action;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameModes.Mechanics;
using Game.Settings;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Map
{
    public class IslandMapStateHelper : CheatHelper
    {
        /// <summary>
        /// Group name shared by every button and input registered below, and the value Group
        /// returns.
        /// </summary>
        private const string CHEAT_GROUP = "IslandMap";
        /// <summary>
        /// Bounds of the cycle in OnTimeScale: presses go from 1 up to 8 in steps of one, then drop
        /// back to 0.5.
        /// </summary>
        private const int MAX_TIME_SCALE = 8;
        private const float MIN_TIME_SCALE = 0.5f;
        private const int DEFAULT_TIME_SCALE = 1;

        protected override string Group
        {
            get { return CHEAT_GROUP; }
        }

        /// <summary>
        /// Controls appear in registration order. The label setters run after registration so each
        /// text reflects cheatTool's current state rather than its default.
        /// </summary>
        protected override void AddCheatButtons()
        {
            AddButton("CloseUI", OnCloseUI, CHEAT_GROUP);
            AddButton("Clear all data", OnClearAllData, CHEAT_GROUP);
            AddButton("Clear Cache", OnClearCache, CHEAT_GROUP);
            // Prefilled with cheatTool.CustomBlueprintId; OnEditor reads this input back under the
            // same "BlueprintId" name.
            cheatUI.AddInputText("BlueprintId", null, CHEAT_GROUP, cheatTool.CustomBlueprintId);
            AddButton("Editor", OnEditor, CHEAT_GROUP);
            AddButton("AutoComplete", OnStageAuto, CHEAT_GROUP);
            // Run straight after its button is added so the AutoComplete label shows On or Off
            // from the start.
            SetAutoCompleteText();
            AddButton("Tutorial", OnAutoTutorial, CHEAT_GROUP);
            AddButton("TimeScale", OnTimeScale, CHEAT_GROUP);
            AddButton("GameMode", OnGameMode, CHEAT_GROUP);
            AddButton("ActivateDaily", OnActivateDaily, CHEAT_GROUP);

            SetDebugColorText();
            SetAutoTutorialText();
            SetPlayRandomsText();
            SetPlayStagesText();
            SetTimeScaleText();
            SetGameModeText();

            // Free-text stage count read by OnCompleteStages; it starts empty.
            cheatUI.AddInputText("CompleteManyStages", null, CHEAT_GROUP, string.Empty);
            AddButton("CompleteStages", OnCompleteStages, CHEAT_GROUP);
            
            // Expects three comma-separated values, which OnTweakChanged parses in order.
            cheatUI.AddInputText("TweakInput", null, CHEAT_GROUP, string.Empty);
            AddButton("set Rush tweaks", OnTweakChanged, CHEAT_GROUP);
        }

        

        /// <summary>
        /// Replaces the player's Rush tweak with one built from TweakInput, so "3,1.5,2" gives int
        /// 3, then floats 1.5 and 2. Any fields after the third are ignored. With fewer than three
        /// fields or an unparsable value, an exception is thrown and the empty catch absorbs it, so
        /// the tweak list stays untouched and no popup appears.
        /// </summary>
        private void OnTweakChanged()
        {
            try
            {
                var input = cheatUI.GetInputTextValue("TweakInput");
                var splitTweaks = input.Split(',').ToList();

                // float.Parse follows the current culture, so which decimal separator is accepted
                // depends on device settings.
                var newRushTweak = new RushModeTweakDefinition(int.Parse(splitTweaks[0]), float.Parse(splitTweaks[1]),
                    float.Parse(splitTweaks[2]));
                
                // Only the first RushModeTweakDefinition found is removed, and then the new one is
                // appended to the end of the list.
                var oldRushTweak = PlayerFacade.Instance.GetPlayer().GameplayTweakDefinitions.FirstOrDefault(tweak => tweak is RushModeTweakDefinition) as RushModeTweakDefinition;
                if (oldRushTweak != null)
                {
                    PlayerFacade.Instance.GetPlayer().GameplayTweakDefinitions.Remove(oldRushTweak);
                }
                PlayerFacade.Instance.GetPlayer().GameplayTweakDefinitions.Add(newRushTweak);

                // Reached only after the list has been updated; the popup's close callback does
                // nothing.
                MessagePopup.Show("CHEAT_SUCCESS", "CHEAT_SUCCESS", (popup, res) => { });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Issues the daily-reward command. The board is looked up and activated only in the
        /// command's completion callback, so it changes after the command reports back.
        /// </summary>
        private void OnActivateDaily()
        {
            GameInstances.commandsManager.ActivateDailyReward(delegate
            {
                DailyRewardBoard dailyRewardBoard = GameInstances.dailyRewardBoards.Find();
                dailyRewardBoard.ActivateDailyReward();
            });
        }

        private void OnCloseUI()
        {
            cheatUI.Enabled = false;
        }

        /// <summary>
        /// Wipes local state in order: base Finish, hide the panel, clear the blueprint store,
        /// delete all PlayerPrefs, then restart. Restarting last means the new session starts with
        /// the cleared store and prefs.
        /// </summary>
        private void OnClearAllData()
        {
            Finish();
            cheatUI.Enabled = false;
            MonoBehaviourSingleton<Game.Blueprints.BlueprintsManager>.Instance.ClearStore();
            PlayerPrefs.DeleteAll();
            MonoBehaviourSingleton<GameLogic>.Instance.RestartApp();
        }

        /// <summary>
        /// Clears only the blueprint store; PlayerPrefs and the running session are kept.
        /// </summary>
        private void OnClearCache()
        {
            MonoBehaviourSingleton<Game.Blueprints.BlueprintsManager>.Instance.ClearStore();
        }

        /// <summary>
        /// Empty or non-numeric input fails TryParse and nothing happens. Otherwise the parsed
        /// count goes to CompleteManyStages. The success popup appears once the command calls back,
        /// and closing it with any result restarts the app.
        /// </summary>
        private void OnCompleteStages()
        {
            int stageNumber;
            var success = int.TryParse(cheatUI.GetInputTextValue("CompleteManyStages"), out stageNumber);
            if (success)
            {
                GameInstances.commandsManager.CompleteManyStages(stageNumber, null, () =>
                {
                    MessagePopup.Show("CHEAT_SUCCESS", "CHEAT_SUCCESS",
                        (popup, res) => { MonoBehaviourSingleton<GameLogic>.Instance.RestartApp(); });
                });
            }
        }

        /// <summary>
        /// Starts a custom level from the BlueprintId input; empty input returns before anything
        /// changes.
        /// </summary>
        private void OnEditor()
        {
            var customBlueprintId = cheatUI.GetInputTextValue("BlueprintId");
            if (string.IsNullOrEmpty(customBlueprintId))
            {
                return;
            }

            // Passes the id as typed to cheatTool under the "BlueprintId" key, before it is
            // normalised.
            cheatTool.SetText("BlueprintId", customBlueprintId);

            // Normalises the id to lower case with underscores, so "Forest Level 2" becomes
            // "forest_level_2".
            var id = customBlueprintId.ToLower().Replace(" ", "_");
            Debug.LogFormat("Play custom challenge {0}", id);

            ChallengeNavigationService challengeNavigationService = new ChallengeNavigationService();
            challengeNavigationService.PlayCustomLevel(id);
        }

        /// <summary>
        /// Flips auto-complete, then refreshes its label so the button text and the flag stay in
        /// step.
        /// </summary>
        private void OnStageAuto()
        {
            cheatTool.AutoComplete = !cheatTool.AutoComplete;
            SetAutoCompleteText();
        }

        /// <summary>
        /// Writes On or Off to the AutoComplete label from the flag; it is called at setup and
        /// after every toggle.
        /// </summary>
        private void SetAutoCompleteText()
        {
            if (cheatTool.AutoComplete)
            {
                cheatTool.SetText("AutoComplete", "AutoComplete On");
            }
            else
            {
                cheatTool.SetText("AutoComplete", "AutoComplete Off");
            }
        }

        /// <summary>
        /// Same pattern for cheatTool.AutoTutorial, keyed by "Tutorial" rather than by the flag
        /// name.
        /// </summary>
        private void SetAutoTutorialText()
        {
            if (cheatTool.AutoTutorial == true)
            {
                cheatTool.SetText("Tutorial", "AutoTutorial On");
            }
            else
            {
                cheatTool.SetText("Tutorial", "AutoTutorial Off");
            }
        }

        private void OnAutoTutorial()
        {
            cheatTool.AutoTutorial = !cheatTool.AutoTutorial;
            SetAutoTutorialText();
        }

        /// <summary>
        /// Cycles Time.timeScale: below 1 it jumps to 1, below 8 it adds one, and otherwise it
        /// drops to 0.5. From 1 the presses give 2, 3 and so on up to 8, then 0.5, then 1. A value
        /// set elsewhere, such as 1.5, steps 2.5 up to 7.5, then 8.5, then 0.5.
        /// </summary>
        private void OnTimeScale()
        {
            if (Time.timeScale < DEFAULT_TIME_SCALE)
            {
                Time.timeScale = DEFAULT_TIME_SCALE;
            }
            else if (Time.timeScale < MAX_TIME_SCALE)
            {
                Time.timeScale += 1;
            }
            else
            {
                Time.timeScale = MIN_TIME_SCALE;
            }

            SetTimeScaleText();
        }

        private void SetTimeScaleText()
        {
            // Shows the raw float, so 0.5 displays as "TimeScale  0.5".
            cheatTool.SetText("TimeScale", string.Format("TimeScale  {0}", Time.timeScale));
        }


         /// <summary>
         /// Advances cheatTool.GameMechanic from Lump to Storm, Tornado, Leak, Normal and back to
         /// Lump. A value outside these five matches no case and stays as it is, though the label
         /// is still refreshed.
         /// </summary>
         private void OnGameMode()
        {
            switch (cheatTool.GameMechanic)
            {
                case global::Game.Logic.Gameplay.GameModes.GameMechanics.Lump:
                    cheatTool.GameMechanic = global::Game.Logic.Gameplay.GameModes.GameMechanics.Storm;
                    break;
                case global::Game.Logic.Gameplay.GameModes.GameMechanics.Storm:
                    cheatTool.GameMechanic = global::Game.Logic.Gameplay.GameModes.GameMechanics.Tornado;
                    break;
                case global::Game.Logic.Gameplay.GameModes.GameMechanics.Tornado:
                    cheatTool.GameMechanic = global::Game.Logic.Gameplay.GameModes.GameMechanics.Leak;
                    break;
                case global::Game.Logic.Gameplay.GameModes.GameMechanics.Leak:
                    cheatTool.GameMechanic = global::Game.Logic.Gameplay.GameModes.GameMechanics.Normal;
                    break;
                case global::Game.Logic.Gameplay.GameModes.GameMechanics.Normal:
                    cheatTool.GameMechanic = global::Game.Logic.Gameplay.GameModes.GameMechanics.Lump;
                    break;
            }

            SetGameModeText();
        }



        private void OnDebugColor()
        {
            cheatTool.DebugColor = !cheatTool.DebugColor;
            SetDebugColorText();
        }

        /// <summary>
        /// Mirrors cheatTool.DebugColor under the "Debugcolor" key; AddCheatButtons calls it once
        /// at setup.
        /// </summary>
        private void SetDebugColorText()
        {
            if (cheatTool.DebugColor)
            {
                cheatTool.SetText("Debugcolor", "Debugcolor On");
            }
            else
            {
                cheatTool.SetText("Debugcolor", "Debugcolor Off");
            }
        }


        /// <summary>
        /// The label shows the enum member name, for example "Tornado".
        /// </summary>
        private void SetGameModeText()
        {
            cheatTool.SetText("GameMode", string.Format("{0}", cheatTool.GameMechanic.ToString()));
        }

        private void OnPlayRandoms()
        {
            cheatTool.PlayRandoms = !cheatTool.PlayRandoms;
            SetPlayRandomsText();

            TriggersFacade.Instance.CheckTriggers();
        }

        /// <summary>
        /// Writes On or Off for cheatTool.PlayRandoms under the "PlayRandoms" key; it is set once
        /// during AddCheatButtons.
        /// </summary>
        private void SetPlayRandomsText()
        {
            if (cheatTool.PlayRandoms)
            {
                cheatTool.SetText("PlayRandoms", "PlayRandoms On");
            }
            else
            {
                cheatTool.SetText("PlayRandoms", "PlayRandoms Off");
            }
        }

        private void OnPlayStages()
        {
            cheatTool.PlayStages = !cheatTool.PlayStages;
            SetPlayStagesText();

            TriggersFacade.Instance.CheckTriggers();
        }

        /// <summary>
        /// Writes On or Off for cheatTool.PlayStages under the "PlayStages" key; it is set once
        /// during AddCheatButtons.
        /// </summary>
        private void SetPlayStagesText()
        {
            if (cheatTool.PlayStages)
            {
                cheatTool.SetText("PlayStages", "PlayStages On");
            }
            else
            {
                cheatTool.SetText("PlayStages", "PlayStages Off");
            }
        }

        private void OnUseProxy()
        {
            if (string.IsNullOrEmpty(GameSettings.ProxyName))
            {
                var address = cheatUI.GetInputTextValue("Proxy");
                GameSettings.ProxyName = address;
            }
            else
            {
                GameSettings.ProxyName = null;
            }

            SetUseProxyText();
        }

        private void SetUseProxyText()
        {
            if (string.IsNullOrEmpty(GameSettings.ProxyName))
            {
                cheatTool.SetText("UseProxy", "UseProxy Off");
            }
            else
            {
                cheatTool.SetText("UseProxy", "UseProxy On");
            }
        }
    }
}
