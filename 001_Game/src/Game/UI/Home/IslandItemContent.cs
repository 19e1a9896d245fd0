/*
 * Fills one island's carousel entry from MapFacade data. Init stores the island id, then fills the
 * template labels, the progress slider and the icon, greyed out according to the lock state. As
 * the carousel moves, CustomUpdate fades the stage information by distance from the centre.
 * Pressing the entry opens that island's map unless the island is locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Home
{
    public class IslandItemContent : CarouselItemContent
    {
        private Dictionary<string, object> _replaceObj;
        private string _islandId;
        public Slider IslandProgress;
        public CanvasGroup StagesInformationAlpha;
        public Image Icon;
        public UnityEngine.U2D.SpriteAtlas IslandAtlas;
        private Material _material;
    
        public override void Init(CarouselItemIdentifier itemIdentifier)
        {
            _islandId = itemIdentifier.Id;
            UpdateTexts();
            SetIslandProgress();
            ShowIcon();
        }

        /// <summary>
        /// Created lazily from the shader of Icon's current material, so each entry gets its own
        /// Material instance. Setting the effect amount on it then does not change other icons.
        /// </summary>
        private Material Material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material(Shader.Find(Icon.material.shader.name));
                }
                return _material;
            }
        }

        private void UpdateTexts()
        {
            _replaceObj = new Dictionary<string, object>();
            _replaceObj["name"] = _islandId;
            _replaceObj["rating"] = GetRatingPercentage();
            _replaceObj["totalStages"] = GetTotalStages();
            _replaceObj["completedStages"] = GetCompletedStages();

            LocalizationHelper.RefreshTemplateLabels(gameObject, _replaceObj);
        }

        private int GetRatingPercentage()
        {
            // Sums each stage's grade against a maximum of 3 per stage. For example, grades 3, 2,
            // 0 and 1 give 6 out of 12, which is 50.
            float rating = AbstractFacade<MapFacade>.Instance.GetIsland(_islandId).Stages.Sum(stage => stage.Grade);
            int MAX_GRADE = 3;
            float maxRating = AbstractFacade<MapFacade>.Instance.GetIsland(_islandId).Stages.Sum(_ => MAX_GRADE);
            return (int)((rating / maxRating) * 100);
        }

        private int GetCompletedStages()
        {
            return AbstractFacade<MapFacade>.Instance.GetIsland(_islandId).Stages.Count(stage => stage.State == StageState.Completed);
        }

        private int GetTotalStages()
        {
            return AbstractFacade<MapFacade>.Instance.GetIsland(_islandId).Stages.Count;
        }
        
        private void SetIslandProgress()
        {
            // Turns completed over total into a 0 to 1 slider value. For example, 3 of 4 stages
            // gives 300 / 4 = 75, then 0.75.
            IslandProgress.value = ((float) GetCompletedStages() * 100 / GetTotalStages()) / 100f;
        }

        private bool IsIslandLocked()
        {
            return Game.Facades.AbstractFacade<MapFacade>.Instance.IsIslandLocked(_islandId);
        }

        public void GoToIsland()
        {
            // Pressing a locked island does nothing.
            if (IsIslandLocked()) return;
            
            GoToIslandMap();
        }

        private void GoToIslandMap()
        {
            GameStateIslandMapParameters parameters = new GameStateIslandMapParameters(_islandId, new EmptyChallengeResult(null));
            MonoBehaviourSingleton<Game.Logic.GameLogic>.Instance.SwitchToStateWithLoader(GameState.IslandMap, parameters);
        }

        private void ShowIcon()
        {
            Icon.sprite = IslandAtlas.GetSprite(_islandId);
            Icon.material = Material;
            // Locked islands get effect amount 1 and unlocked islands get 0.
            SetIconColorRatio(IsIslandLocked() ? 1 : 0);
        }

        private void SetIconColorRatio(float ratio)
        {
            Icon.material.SetFloat("_EffectAmount", ratio);
        }

        private void SetStagesInformationAlpha(float CenterDistance)
        {
            // Alpha is 1 at the centre and falls linearly to 0 at distance 100, held there beyond
            // it. For example, distance 50 gives 0.5.
            StagesInformationAlpha.alpha = 1.0f - 1.0f * Math.Min(1,CenterDistance / 100);
        }

        public override void CustomUpdate(float centerDistance)
        {
            base.CustomUpdate(centerDistance);
            SetStagesInformationAlpha(centerDistance);
        }

        public override void Pressed()
        {
            GoToIsland();
        }

        public override bool CanShowPlayButton()
        {
            // Reads the island's own IsLocked flag, while GoToIsland asks
            // MapFacade.IsIslandLocked.
            return !AbstractFacade<MapFacade>.Instance.GetIsland(_islandId).IsLocked;
        }
    }
}
