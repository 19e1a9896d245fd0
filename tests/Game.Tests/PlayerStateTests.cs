/*
 * Feeds a recorded player-state JSON from the test resources through a GetPlayerStateCommand
 * subclass, which maps the answer and hands it to the Player singleton. The tests then check the
 * profile, wallet, map, base and inventory, and how effects, purchases and collections change that
 * state. Small subclasses expose protected command steps. Receive runs MapResponse and then
 * PostProcess, and each Buy or Place runs Validate and calls PreProcess only on success, which is
 * when the local changes appear. A second class maps a daily reward board against a clock that the
 * test controls.
 */
using System;
using System.IO;
using System.Linq;
using Game.Api;
using Game.Api.DailyReward;
using Game.Api.Effects;
using Game.Api.States;
using Game.Api.Worlds;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Game.DailyReward.Action;
using Game.Data.Player.Base;
using Game.Data.Player.Collections;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic.Gameplay.GameModes;
using Game.PlayerData;
using Game.PowerUp.Domain;
using Game.Utils;
using Game.Utils.Infrastructure;
using System.Collections.Generic;
using Game.Trades;
using Game.Utils.Http;
using SimpleJSON;
using Xunit;

namespace Game.Tests
{
    // The server's state answer as GetPlayerStateCommand maps it and hands it to the Player singleton.
    public class PlayerStateTests : EngineTest
    {
        static JSONNode StateJson()
        {
            // Each call reads and parses the file again, so a test can edit its own copy, as the
            // reload test does, without touching the others.
            return JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestResources", "Data", "state", "player-state.json")));
        }

        class StateResponse : GetPlayerStateCommand
        {
            public void Receive(JSONNode response)
            {
                // PostProcess is the step that puts the mapped state into Player.Instance, which
                // Load then returns.
                PostProcess(MapResponse(response));
            }
        }

        static Player Load(JSONNode response)
        {
            new StateResponse().Receive(response);
            // Load returns the singleton rather than a new object, so a second Load updates the
            // same Player.
            return Player.Instance;
        }

        static void Apply(string effectsJson)
        {
            // Apply runs only what Parse returns; in the effects test an entry with an unknown
            // type yields no effect.
            foreach (var effect in EffectsParser.Instance.Parse(JSON.Parse(effectsJson).AsArray))
                effect.Apply();
        }

        [Fact]
        public void StateJsonFillsProfileWalletLevelAndInventory()
        {
            var player = Load(StateJson());

            Assert.Equal(UserGender.FEMALE, player.UserProfile.Gender);
            Assert.Equal(UserAvatar.AVATAR_C, player.UserProfile.AvatarId);
            Assert.Equal(120, WalletFacade.Instance.GetSoftCurrency());
            Assert.Equal(7, WalletFacade.Instance.GetHardCurrency());
            Assert.Equal(2, player.UserLevel);
            // The level percentage is a float, so it is compared to three decimal places.
            Assert.Equal(0.3f, player.UserLevelPercent, 3);
            Assert.Equal("groupB", player.Segment);
            Assert.Equal(3, player.Inventory.HypercubeModelsInInventory);
            Assert.Equal(ModelRarity.EXCEPTIONAL, player.Inventory.GetItemByModelId("m-owl").Rarity);
            // The sell reward for a rarity is a MultipleReward, and its first entry here is soft
            // currency worth 40.
            var sellReward = (MultipleReward)player.Inventory.GetItemSellReward(ModelRarity.EXCEPTIONAL);
            Assert.Equal(40, ((ScReward)sellReward.Rewards[0]).Amount);
            Assert.Equal(4, player.Stats.WonRandomCount);
            Assert.True(PlayerFacade.Instance.RandomChallengeAvailable());
        }

        [Fact]
        public void SignedUpCredentialsOutliveARestartButNotAClear()
        {
            var facade = PlayerFacade.Instance;
            // ClearAll runs first, so credentials from another test cannot count, and right after
            // SignUp the first-login flag is set.
            facade.ClearAll();
            facade.SignUp("user-1", "token-1", Game.Social.SocialNetwork.PlayGames);

            Assert.True(facade.IsSignedUp());
            Assert.True(facade.IsFirstLogin());
            Assert.Equal("PlayGames", facade.GetMainSocialNetwork());
            // Restart keeps the user id and token, while ClearAll below removes the sign-up.
            Player.Instance.Restart();
            Assert.Equal("user-1", facade.GetUserId());
            Assert.Equal("token-1", facade.GetUserToken());

            facade.ClearAll();
            Assert.False(facade.IsSignedUp());
        }

        [Fact]
        public void StateJsonFillsIslandsAndStagesInOrderWithTheirLocks()
        {
            var map = Load(StateJson()).Map;

            Assert.Equal(new[] { "desert", "volcano" }, map.Islands.Select(island => island.Id));
            // GetIsland(1) returns desert, the first island in the list, and GetIsland also
            // accepts an id.
            var desert = map.GetIsland(1);
            Assert.Equal(new[] { "desert-stage1", "desert-stage2" }, desert.Stages.Select(stage => stage.Id));
            Assert.True(desert.IsActivated);
            Assert.False(desert.IsLocked);

            var volcano = map.GetIsland("volcano");
            // volcano is Available yet still locked, because it requires level 3 and the player is
            // at level 2; the effects test unlocks it by setting level 3.
            Assert.Equal(IslandState.Available, volcano.State);
            Assert.Equal(3, volcano.RequiredLevel);
            Assert.True(volcano.IsLocked);
            // A stage on a locked island reports itself as locked as well.
            Assert.True(map.GetStage("volcano-stage1").IsLocked);

            var completed = map.GetStage("desert-stage1");
            Assert.Equal(StageState.Completed, completed.State);
            Assert.Equal(2, completed.Grade);
            Assert.Equal(41.5f, completed.Stats.Seconds);
            Assert.Equal(3, completed.Stats.BuiltCount);
            // CostHelper takes the soft-currency amount out of the stage's cost, 100 for
            // desert-stage2.
            Assert.Equal(100, CostHelper.GetScAmount(map.GetStage("desert-stage2").Cost));
            // The three grade thresholds come back in order: first 90, second 60, third 40.
            Assert.Equal(new[] { 90, 60, 40 }, new[] { completed.Grades.FirstGrade, completed.Grades.SecondGrade, completed.Grades.ThirdGrade });
            Assert.False(completed.HasConfiguredMechanics());
            Assert.Equal(GameMechanics.Leak, Assert.Single(map.GetStage("desert-stage2").Mechanics).Name);
            // volcano-stage1 has no grade thresholds, so Grades is null rather than empty.
            Assert.Null(map.GetStage("volcano-stage1").Grades);
            Assert.Equal(1, map.StagesCompleted);
            Assert.Equal(1, map.MaxIslandReached);
            // With one stage completed, the furthest reached is the next stage, desert-stage2 on
            // island 1.
            Assert.Equal("desert-stage2", map.MaxStageReached);
        }

        [Fact]
        public void StateJsonFillsTheBaseLotsPatchesAndSpots()
        {
            var playerBase = Load(StateJson()).Base;

            // Lot ids come back ordered by lot number.
            Assert.Equal(new[] { "lot-a", "lot-b" }, playerBase.GetLotIdsOrderByNumber());
            Assert.True(playerBase.GetLot("lot-a").IsActive);
            Assert.True(playerBase.GetLot("lot-b").IsLocked);
            Assert.True(playerBase.GetPatch("patch-b1").IsLocked);
            Assert.Equal(PatchState.Active, playerBase.GetPatch("patch-a1").State);

            var placed = playerBase.GetSpot("spot-a1");
            Assert.True(placed.IsProductive);
            Assert.Equal("bp-cat", placed.BlueprintId);
            Assert.Equal(ModelRarity.RARE, placed.Rarity);
            // A spot links back through its patch to its lot.
            Assert.Equal("lot-a", placed.Patch.Lot.Id);
            Assert.True(playerBase.GetSpot("spot-a2").IsIdle);
            // A spot can be idle and shiny at the same time.
            Assert.True(playerBase.GetSpot("spot-a2").IsShiny);
            Assert.True(playerBase.GetSpot("spot-a3").IsLocked);
        }

        [Fact]
        public void ReloadingTheStateUpdatesTheSameWalletAndTellsItsListeners()
        {
            Load(StateJson());
            var wallet = WalletFacade.Instance.GetWallet();
            var changes = 0;
            WalletFacade.Instance.AddSoftCurrencyChangedListener(() => changes++);

            var reloaded = StateJson();
            // Only the soft currency changes, from 120 to 500.
            reloaded["vault"]["sc"] = new JSONData(500);
            Load(reloaded);

            // Reloading updates the existing wallet in place, so a listener registered before the
            // reload stays attached and fires once.
            Assert.Same(wallet, Player.Instance.Wallet);
            Assert.Equal(500, wallet.SoftCurrency);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void EffectsChangeWalletInventoryAndLevelOnlyOnce()
        {
            var player = Load(StateJson());
            var xpChanges = 0;
            PlayerFacade.Instance.AddXPChangedListener(() => xpChanges++);

            var effects = EffectsParser.Instance.Parse(JSON.Parse(@"[
                { ""type"": ""ADD_SOFT_CURRENCY"", ""quantity"": 30 },
                { ""type"": ""REMOVE_HARD_CURRENCY"", ""quantity"": 5 },
                { ""type"": ""ADD_MODEL"", ""model"": { ""id"": ""m-dog"", ""displayName"": ""Dog"", ""blueprintId"": ""bp-dog"", ""blueprintVersion"": 1, ""rarity"": ""COMMON"" } },
                { ""type"": ""ADD_MODEL"", ""model"": { ""id"": ""m-fox"", ""displayName"": ""Fox"", ""blueprintId"": ""bp-fox"", ""blueprintVersion"": 1, ""rarity"": ""RARE"" } },
                { ""type"": ""SET_LEVEL"", ""level"": { ""value"": 3, ""experience"": { ""current"": 5, ""max"": 150 } } },
                { ""type"": ""NOT_AN_EFFECT"" }
            ]").AsArray).ToList();
            // Six entries give five effects, because the NOT_AN_EFFECT entry is dropped.
            Assert.Equal(5, effects.Count);
            effects.ForEach(effect => effect.Apply());
            // Applying the same effect objects a second time changes nothing: soft currency goes
            // from 120 to 150, not 180, and hard currency from 7 to 2, not -3.
            effects.ForEach(effect => effect.Apply());

            Assert.Equal(150, WalletFacade.Instance.GetSoftCurrency());
            Assert.Equal(2, WalletFacade.Instance.GetHardCurrency());
            // One ADD_MODEL brings m-dog to 3, and the two adds raise the model count from 3 to 5.
            Assert.Equal(3, player.Inventory.GetItemByModelId("m-dog").Quantity);
            Assert.Equal(ModelRarity.RARE, player.Inventory.GetItemByModelId("m-fox").Rarity);
            Assert.Equal(5, player.Inventory.HypercubeModelsInInventory);
            Assert.Equal(3, PlayerFacade.Instance.GetUserLevel());
            Assert.Equal(150, PlayerFacade.Instance.GetLevelMaxXp());
            // The XP listener fires once, even though SET_LEVEL was applied twice.
            Assert.Equal(1, xpChanges);
            // SET_LEVEL 3 meets volcano's required level, so the island is no longer locked.
            Assert.False(Player.Instance.Map.GetIsland("volcano").IsLocked);
        }

        class StagePurchase : ActivateStageCommand
        {
            public StagePurchase(string stageId) : base(stageId)
            {
            }

            public Validation Buy()
            {
                // PreProcess runs only after a successful Validate, so a refused purchase leaves
                // the wallet and the map unchanged.
                var validation = Validate();
                if (validation.Success)
                    PreProcess();
                return validation;
            }
        }

        [Fact]
        public void AStageIsOnlyBoughtWhenTheWalletCanPayForIt()
        {
            var map = Load(StateJson()).Map;
            Stage activated = null;
            MapFacade.Instance.AddStageActivatedListener((sender, args) => activated = args.Stage);
            // Soft currency goes from 120 to 90, below desert-stage2's cost of 100.
            Apply(@"[{ ""type"": ""REMOVE_SOFT_CURRENCY"", ""quantity"": 30 }]");

            var refused = new StagePurchase("desert-stage2").Buy();
            Assert.Equal(RejectCause.CantAfford, refused.Cause);
            Assert.Equal(90, WalletFacade.Instance.GetSoftCurrency());
            // The volcano stage is refused as Locked before any affordability result matters.
            Assert.Equal(RejectCause.Locked, new StagePurchase("volcano-stage1").Buy().Cause);

            // Adding 10 reaches exactly 100, so the purchase succeeds and leaves 0.
            Apply(@"[{ ""type"": ""ADD_SOFT_CURRENCY"", ""quantity"": 10 }]");
            Assert.True(new StagePurchase("desert-stage2").Buy().Success);

            var stage = map.GetStage("desert-stage2");
            Assert.Equal(0, WalletFacade.Instance.GetSoftCurrency());
            Assert.Equal(StageState.Activated, stage.State);
            // The listener receives the same Stage object that the map holds.
            Assert.Same(stage, activated);
        }

        class PatchPurchase : Game.Api.Base.ActivatePatchCommand
        {
            public PatchPurchase(string patchId) : base(patchId)
            {
            }

            public Validation Buy()
            {
                var validation = Validate();
                if (validation.Success)
                    PreProcess();
                return validation;
            }
        }

        class SpotPlacement : Game.Api.Base.StartSpotCommand
        {
            public SpotPlacement(string spotId, string modelId) : base(spotId, modelId, ModelType.HYPERCUBE)
            {
            }

            public Validation Place()
            {
                var validation = Validate();
                if (validation.Success)
                    PreProcess();
                return validation;
            }
        }

        [Fact]
        public void APatchIsBoughtWithGemsAndItsSpotsTakeModelsOfTheirRarity()
        {
            var player = Load(StateJson());
            var patchesActivated = 0;
            BaseFacade.Instance.AddPatchActivatedListener(() => patchesActivated++);
            // Hard currency goes from 7 to 4, which the refused purchase shows is too little; with
            // 3 added back it is 7, and the purchase leaves 2, so patch-a2 costs 5 gems.
            Apply(@"[{ ""type"": ""REMOVE_HARD_CURRENCY"", ""quantity"": 3 }]");

            // spot-a3 is refused as Locked before patch-a2 is bought and accepted after.
            Assert.Equal(RejectCause.Locked, new SpotPlacement("spot-a3", "m-dog").Place().Cause);
            Assert.Equal(RejectCause.CantAfford, new PatchPurchase("patch-a2").Buy().Cause);
            Apply(@"[{ ""type"": ""ADD_HARD_CURRENCY"", ""quantity"": 3 }]");
            Assert.True(BaseFacade.Instance.HasAvailablePatchToBuy());
            Assert.True(new PatchPurchase("patch-a2").Buy().Success);

            Assert.Equal(2, WalletFacade.Instance.GetHardCurrency());
            Assert.Equal(1, patchesActivated);
            Assert.Equal(1, BaseFacade.Instance.GetActiveExtraPatchesCount());
            Assert.False(BaseFacade.Instance.HasAvailablePatchToBuy());
            // Buying a patch that is already active is refused as InvalidState and charges
            // nothing.
            Assert.Equal(RejectCause.InvalidState, new PatchPurchase("patch-a2").Buy().Cause);

            // spot-a2 refuses m-dog because of the model's rarity.
            Assert.Equal(RejectCause.RarityNotAllowed, new SpotPlacement("spot-a2", "m-dog").Place().Cause);
            Assert.True(new SpotPlacement("spot-a3", "m-dog").Place().Success);
            // Placing the model uses up one m-dog from the inventory, and the placed count becomes
            // 2, counting the model already on spot-a1.
            Assert.Equal(1, player.Inventory.GetItemByModelId("m-dog").Quantity);
            Assert.Equal("bp-dog", BaseFacade.Instance.GetSpot("spot-a3").BlueprintId);
            Assert.Equal(2, BaseFacade.Instance.GetPlacedModelsCount());
        }

        [Fact]
        public void ACollectionCompletesWhenItsLastModelIsWonAndIsAnnouncedOncePerFeature()
        {
            var player = Load(StateJson());
            // The collection has two blueprints and a shiny id; the loaded state already counts
            // one of the two as found.
            player.Collections.Initialize(new[] { "{\"collectionId\":\"pets\",\"blueprintIds\":[\"bp-dog\",\"bp-fox\"],\"shinyBlueprintId\":\"bp-dog-shiny\"}" }
                .Select(json => new UserCollection(JSON.Parse(json))).ToList());
            var listener = new CompletedCollectionListener();
            listener.Initilalize();
            var completedChanges = 0;
            player.Collections.AddCompletedChangedListener(() => completedChanges++);
            var pets = player.GetCollectionById("pets");
            Assert.Equal(1, pets.BlueprintsFound);
            Assert.False(pets.IsCompleted);

            Apply(@"[{ ""type"": ""ADD_MODEL"", ""model"": { ""id"": ""m-fox"", ""blueprintId"": ""bp-fox"", ""blueprintVersion"": 1, ""rarity"": ""RARE"" } }]");

            // Adding the bp-fox model completes the collection, and the completed listener fires
            // once.
            Assert.True(pets.IsCompleted);
            Assert.Equal(1, completedChanges);
            // The shiny blueprint id maps back to the collection that owns it.
            Assert.Same(pets, player.Collections.GetOwnerCollectionOf("bp-dog-shiny"));
            var shown = 0;
            listener.OnCollectionCompleted(CompletedCollectionFeature.ShowCompletedCollectionPopUp, id => shown++);
            listener.OnCollectionCompleted(CompletedCollectionFeature.ShowCompletedCollectionPopUp, id => shown++);
            // The second call does not run the callback, because the completion is announced only
            // once for each feature.
            Assert.Equal(1, shown);
        }
    }

    public class DailyRewardBoardResponseTests : EngineTest
    {
        /// <summary>
        /// Now returns whatever the test sets, so a ready date can be checked before and at a
        /// chosen moment.
        /// </summary>
        class FixedClock : IClock
        {
            public DateTime Time;
            public DateTime Now() { return Time; }
            public DateTime GetDateTime(long timestamp) { return TimeHelper.GetDateTime(timestamp); }
            public float FixedTime() { return 0f; }
        }

        class BoardResponse : GetDailyRewardCommand
        {
            public BoardResponse(IClock fixedClock) : base(true)
            {
                // The command's clock is replaced after the base constructor runs, and the board's
                // later readiness checks follow this clock.
                clock = fixedClock;
            }

            public DailyRewardBoard Map(JSONNode response)
            {
                return MapResponse(response);
            }
        }

        [Fact]
        public void TheBoardOffersTheUnlockedDayWhoseDateHasComeAndItsModel()
        {
            var now = new DateTime(2026, 3, 10, 15, 0, 0);
            var clock = new FixedClock { Time = now };
            // Day 1 was claimed on the previous day, day 2 unlocks with a ready date one hour
            // after now, and day 3 is locked; the timestamps come from TimeHelper.
            var board = new BoardResponse(clock).Map(JSON.Parse(string.Format(@"{{ ""collectionId"": ""spring"", ""rewards"": [
                {{ ""day"": 1, ""status"": {{ ""id"": ""CLAIMED"", ""properties"": {{ ""claimedDate"": {0} }} }},
                   ""prizes"": [ {{ ""id"": ""SOFT_CURRENCY"", ""properties"": {{ ""quantity"": 50 }} }} ] }},
                {{ ""day"": 2, ""status"": {{ ""id"": ""UNLOCKED"", ""properties"": {{ ""readyDate"": {1} }} }},
                   ""prizes"": [ {{ ""id"": ""MODEL"", ""properties"": {{ ""blueprintId"": ""bp-duck"", ""url"": ""http://127.0.0.1/duck.png"" }} }} ] }},
                {{ ""day"": 3, ""status"": {{ ""id"": ""LOCKED"", ""properties"": {{}} }},
                   ""prizes"": [ {{ ""id"": ""ADD_POWERUP"", ""properties"": {{ ""powerUp"": ""Burst"", ""quantity"": 2 }} }} ] }}
            ] }}", TimeHelper.GetTimestamp(now.Date.AddDays(-1)), TimeHelper.GetTimestamp(now.AddHours(1)))));

            Assert.Equal("spring", board.CollectionId);
            // One hour before day 2's ready date nothing is ready, and moving the clock to exactly
            // that date makes day 2 ready.
            Assert.False(board.HasReadyReward());
            clock.Time = now.AddHours(1);
            Assert.True(board.HasReadyReward());
            var day2 = board.GetByDay(2);
            Assert.True(day2.IsReady());
            Assert.True(day2.HasEffect(DailyRewardPrizeType.Model));
            Assert.Equal("bp-duck", day2.GetRewardBlueprintId());
            // The powerUp string "Burst" is mapped to its PowerUpType value.
            Assert.Equal(PowerUpType.Burst, ((AddPowerUpPrize)board.GetByDay(3).Prizes[0]).PowerUpType);
            Assert.True(board.GetByDay(3).IsLocked());
        }
    }
}
