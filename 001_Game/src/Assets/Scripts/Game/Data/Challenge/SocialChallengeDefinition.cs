/*
 * Turns a SocialChallenge into a ChallengeDefinition that plays in tutorial mode with a single
 * OptionalVoxelsRule. On a win, it asks the commands manager to complete the social challenge. The
 * server callback stores the returned effects and then calls the caller's completion handler with
 * the challenge id. ShowWinPopup starts a coroutine that polls at each end of frame until those
 * effects exist, so the social win popup opens only after that callback has run. A loss only
 * clears WaitServerResponse.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Game.UserChallenges;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Social;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Challenge
{
    public class SocialChallengeDefinition : ChallengeDefinition
    {
        private SocialChallenge _socialChallenge;
        /// <summary>
        /// Supplied by the creator and invoked with the challenge id only after the server has
        /// answered a winning completion.
        /// </summary>
        private readonly SocialChallengeItemView.ChangedEventHandler _onCompletedChallenge;

        public SocialChallengeDefinition(SocialChallenge socialChallenge,
            SocialChallengeItemView.ChangedEventHandler onCompletedChallenge)
        {
            _socialChallenge = socialChallenge;
            _onCompletedChallenge = onCompletedChallenge;
            DisplayName = _socialChallenge.DisplayName;
            BlueprintId = _socialChallenge.BlueprintId;
            BlueprintVersion = _socialChallenge.BlueprintVersion;
            // GetRules depends on no instance state, so it can be called here before the remaining
            // fields are set.
            LevelRules = GetRules();
            ModelType = GameMode.TUTORIAL;
            WaitServerResponse = false;
            IsFirstTime = false;
        }

        public string SoundTrackName
        {
            // A fixed soundtrack key whatever the challenge; the empty setter discards any
            // assigned value.
            get { return "free_mode"; }
            private set { }
        }

        public SocialFriend SocialFriend
        {
            // The `as` cast yields null when the stored friend is not this concrete SocialFriend
            // type.
            get { return _socialChallenge.SocialFriend as SocialFriend; }
            private set { }
        }

        private IGameRule[] GetRules()
        {
            return new IGameRule[]
            {
                new OptionalVoxelsRule(100, true, RuleType.Result.WIN)
            };
        }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            if (win)
            {
                // The callback runs when the server answers; setting _effects here is what
                // releases the polling loop in ShowWinSocialChallengePopup.
                GameInstances.commandsManager.CompleteSocialChallenge(_socialChallenge.Id,
                    delegate(List<IEffect> effects)
                    {
                        _effects = effects;
                        _onCompletedChallenge(_socialChallenge.Id);
                    });
            }
            else
            {
                WaitServerResponse = false;
            }
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            parameters.ChallengeDef = this;
            // Copied at call time, so this can still be null if the server has not answered yet.
            parameters.Effects = _effects;
            GameInstances.coroutineRunner.StartCoroutine(ShowWinSocialChallengePopup(parameters));
        }

        private IEnumerator ShowWinSocialChallengePopup(WinPopupParameters parameters)
        {
            // Checks once per frame end; if the server callback never fires, the popup never
            // opens.
            while (_effects == null)
            {
                yield return new WaitForEndOfFrame();
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinSocialChallengePopup", parameters,
                UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
        }

        public override string FinishAnimEffect
        {
            get { return "Particles/FX_EndRandomModel"; }
        }

        public override Color[] GetBackgroundColors()
        {
            // Builds a new two-color array from 0–255 RGB components on every call.
            return new Color[] {
                ColorUtils.Create(0, 39, 71),
                ColorUtils.Create(173, 0, 192)
            };
        }
    }
}
