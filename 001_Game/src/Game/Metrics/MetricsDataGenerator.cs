/*
 * Builds the property dictionaries sent with analytics events. Each public static method takes its
 * event's arguments, fills fixed string keys and returns a new Dictionary<string, object>. Many
 * methods also read live game state through the MapFacade, PlayerFacade, BaseFacade, WalletFacade
 * and GameLogic singletons, so the values reflect the moment of the call. The challenge-related
 * builders share private helpers that add extra keys only when the ChallengeDefinition is a
 * certain subtype, changing the dictionary they are handed. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Game.Data.Player.Collections;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.GameData;
using Game.Logic.FreeMode;
using Game.Logic.Gameplay;
using Game.PlayerData;
using Game.PowerUp.Domain;
using Game.Utils.Collections;
using ModelRarity = Game.Data.Player.Inventory.ModelRarity;

namespace Game.Metrics
{
    /// <summary>
    /// Has only static members, so callers never need an instance; every builder is independent of
    /// the others.
    /// </summary>
    public class MetricsDataGenerator
    {
        public static Dictionary<string, object> DataForInventoriedItem(string modelId)
        {
            return new Dictionary<string, object>
            {
                {"model_id", modelId}
            };
        }

        public static Dictionary<string, object> DataForSellItem(string modelId, string from)
        {
            return new Dictionary<string, object>
            {
                {"model_id", modelId},{"from", from}
            };
        }

        /// <summary>
        /// Combines fixed challenge fields with the helpers below, so the key set depends on the
        /// runtime subtype. A RandomChallengeDefinition gains "collectible" and "model_rarity", and
        /// a StageChallengeDefinition gains "stage_id". Dictionary.Add throws on a repeated key, so
        /// a helper must never add a key that the caller already added.
        /// </summary>
        public static Dictionary<string, object> DataForStartBuild(ChallengeDefinition challengeDef)
        {
            var result = new Dictionary<string, object>();
            result.Add("model_id", challengeDef.BlueprintId);
            // The game mode enum is sent as its lowercased name; see GetAmplitudeModelType.
            result.Add("model_type", GetAmplitudeModelType(challengeDef.ModelType));
            // IsFirstTime is inverted, so a challenge already played once reports rebuild = true.
            result.Add("rebuild", !challengeDef.IsFirstTime);
            result.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
            AddRandomModelData(challengeDef, ref result);
            AddStageId(challengeDef, ref result);
            return result;
        }

        /// <summary>
        /// Every value comes from the arguments, and no facade is read. gameMechanic is sent as its
        /// enum name.
        /// </summary>
        public static Dictionary<string, object> DataForExtendTime(ChallengeDefinition challengeDef, string method, bool offered_ads, int cost, bool repeatedModel, Logic.Gameplay.GameModes.GameMechanics gameMechanic)
        {
            return new Dictionary<string, object> { {"model_id", challengeDef.BlueprintId }, {"extend_method", method},
                {"offered_video_reward", offered_ads }, { "price", cost }, {"repeated_model", repeatedModel}, {"game_mode", gameMechanic.ToString()} };
        }

        /// <summary>
        /// "fail_reason" is always the literal "time_limit"; this builder has no other failure
        /// cause. Rush-mode count and game mode are read from the passed GameplayData rather than
        /// from a facade.
        /// </summary>
        public static Dictionary<string, object> DataForFailedBuilding(ChallengeDefinition challengeDef, 
            bool offered_ads, GameplayData gameState)
        {
            var result = new Dictionary<string, object>();
            result.Add("model_id", challengeDef.BlueprintId);
            result.Add("model_type", GetAmplitudeModelType(challengeDef.ModelType));
            result.Add("fail_reason", "time_limit");
            result.Add("offered_video_reward", offered_ads);
            result.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
            result.Add("rush_mode_quantity", gameState.RushModeTriggeredCount);
            result.Add("game_mode", gameState.GameMechanic.ToString());
            AddRandomModelData(challengeDef, ref result);
            return result;
        }

        /// <summary>
        /// Builds the shared finish-level payload first and then adds the random-model keys to that
        /// same dictionary. The two helpers add distinct keys, so they don't collide.
        /// </summary>
        public static Dictionary<string, object> DataForFinishRandomLevel(GameplayData gameState,  int grade, int builtCount, ChallengeDefinition challengeDef, 
            bool won, GameCameraController cam)
        {
            Dictionary<string, object> data = DataForFinishLevel(gameState, grade, builtCount, challengeDef, won, cam);
            AddRandomModelData(challengeDef, ref data);
            return data;
        }

        /// <summary>
        /// Forwards unchanged to DataForFinishLevel. That compiles only because
        /// ShinyChallengeDefinition is assignable to ChallengeDefinition, and no random-model keys
        /// are added here.
        /// </summary>
        public static Dictionary<string, object> DataForFinishShinyLevel(GameplayData gameStateData, int grade, int builtCount,
            ShinyChallengeDefinition challengeDef, bool won, GameCameraController cam)
        {
            return DataForFinishLevel(gameStateData, grade, builtCount, challengeDef, won, cam);
        }

        /// <summary>
        /// The main end-of-level payload, shared by the random and shiny variants above. Rating and
        /// stage keys are added only for stage challenges, so the key set varies by challenge
        /// subtype.
        /// </summary>
        public static Dictionary<string, object> DataForFinishLevel(GameplayData gameState, int grade, int builtCount, 
            ChallengeDefinition challengeDef, bool won, GameCameraController cam)
        {
            var result = new Dictionary<string, object>();
            result.Add("model_id", challengeDef.BlueprintId);
            result.Add("model_type", GetAmplitudeModelType(challengeDef.ModelType));
            // Any non-won ending is reported as "quit"; there is no separate value for other
            // outcomes.
            result.Add("end_reason", won ? "completed" : "quit");
            result.Add("elapsed_time", gameState.TotalElapsedTime);
            result.Add("number_of_errors", gameState.TotalErrorsCount);
            result.Add("number_of_added_time", gameState.TimeExtensionsCount);
            result.Add("number_of_resets", gameState.ResetCount);
            // Missing cubes are the voxels the model needs minus those currently placed correctly,
            // for example 120 total and 95 correct gives 25. The result is negative if the correct
            // count ever exceeds the total.
            result.Add("number_of_missing_cubes", gameState.ModelTotalVoxels-gameState.CurrentCorrectVoxels);
            result.Add("user_zoomed_camera", cam.UserUsedCameraZoom);
            result.Add("user_rotated_camera", cam.UserUsedCameraRotation);
            result.Add("user_panned_camera", cam.UserUsedCameraPan);
            result.Add("rebuild", !challengeDef.IsFirstTime);
            result.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
            result.Add("rush_mode_quantity", gameState.RushModeTriggeredCount);
            result.Add("rush_mode_ready", gameState.RushModeReadyCount);
            result.Add("game_mode", gameState.GameMechanic.ToString());
            // Passes grade as "stars" and builtCount as "try_number", but only for
            // StageChallengeDefinition; other challenge types send neither key.
            AddRatingData(challengeDef, grade, builtCount, ref result);
            AddStageId(challengeDef, ref result);
            return result;
        }

        /// <summary>
        /// Adds "collectible" and "model_rarity" only when the challenge is a
        /// RandomChallengeDefinition. For any other subtype the dictionary is left as it was.
        /// </summary>
        private static void AddRandomModelData(ChallengeDefinition challengeDef, ref Dictionary<string, object> data)
        {
            if(challengeDef is RandomChallengeDefinition)
            {
                // A collection id that is null or empty means the model belongs to no collection,
                // so collectible is false.
                data.Add("collectible", !string.IsNullOrEmpty(((RandomChallengeDefinition)challengeDef).CollectionId));
                // Rarity is cast to its underlying int, so the event carries a number rather than
                // the enum name.
                data.Add("model_rarity", (int)(((RandomChallengeDefinition)challengeDef).Rarity));
            }
        }

        /// <summary>
        /// Adds "stage_id" from the challenge's Stage only for StageChallengeDefinition. If the
        /// Stage property is null, reading Id throws.
        /// </summary>
        private static void AddStageId(ChallengeDefinition challengeDef, ref Dictionary<string, object> data)
        {
            if (challengeDef is StageChallengeDefinition)
            {
                data.Add("stage_id", ((StageChallengeDefinition)challengeDef).Stage.Id);
            }
        }
        
        /// <summary>
        /// Adds "stars" and "try_number" only for stage challenges; callers must not already have
        /// added those keys, or Add throws.
        /// </summary>
        private static void AddRatingData(ChallengeDefinition challengeDef, int grade, int builtCount, ref Dictionary<string, object> data)
        {
            if (challengeDef is StageChallengeDefinition)
            {
                data.Add("stars", grade);
                data.Add("try_number", builtCount);
            }
        }

        /// <summary>
        /// Accepts a null challenge. In that case model_id becomes the literal "no data" instead of
        /// throwing.
        /// </summary>
        public static Dictionary<string, object> DataForVideoAddOffer(ChallengeDefinition challengeDef, string where)
        {
            return new Dictionary<string, object> {
                {"model_id", (challengeDef != null) ? challengeDef.BlueprintId: "no data" },
                {"where", where}};
        }

        /// <summary>
        /// Converts an enum member to its lowercased name, for example a member named FooBar is
        /// sent as "foobar". Note that DataForIntersititalShown sends the same enum without
        /// lowercasing.
        /// </summary>
        private static string GetAmplitudeModelType(ChallengeDefinition.GameMode modelType)
        {
            return modelType.ToString().ToLower();
        }

        public static Dictionary<string, object> DataForShowDialogue(string dialogId, string dialogType, string readingBehaviour)
        {
            return new Dictionary<string, object> {
                {"dialog_id", dialogId },
                {"dialog_type", dialogType },
                {"reading_behaviour", readingBehaviour }
            };
        }

        /// <summary>
        /// stage_id is the count of completed stages plus one, for example 4 completed gives 5. It
        /// is read at call time, so calling this after the stage is counted as completed shifts the
        /// number by one. stage_name carries the stage's own Id.
        /// </summary>
        public static Dictionary<string, object> DataForUnlockStage(Stage stage, bool success)
        {
            return new Dictionary<string, object> {
                {"stage_id", (MapFacade.Instance.GetCompletedStagesCount() +1)},
                {"stage_name", stage.Id },
                {"succesfully", success}
            };
        }

        public static Dictionary<string, object> DataForNotificationShown(string notiType)
        {
            return new Dictionary<string, object> {
                {"notification_type", notiType }
            };
        }
        /// <summary>
        /// All parameters have defaults, so a plain app open needs no arguments. referral is
        /// "notification" only when fromNoti is true, otherwise "openApp", and the notification
        /// fields are sent either way.
        /// </summary>
        public static Dictionary<string, object> DataForOpenGame(bool fromNoti = false, string notiType = "", string notiId = "")
        {
            return new Dictionary<string, object> {
                {"referral", (fromNoti)? "notification": "openApp"},
                {"notification_type", notiType },
                {"notification_id", notiId }
            };
        }

        /// <summary>
        /// Starts from the four common item fields and then adds map progress and purchase history
        /// read from the facades at call time.
        /// </summary>
        public static Dictionary<string, object> DataForBuyingShopProduct(string id, int quantity, string curreny, decimal cost)
        {
            var result = new Dictionary<string, object>();

            // The common item keys come from FillCommonDictionaryShopProducts. The keys added
            // below must not repeat any of its four, or Add throws.
            result.Append(FillCommonDictionaryShopProducts(id, quantity, curreny, cost));
            result.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
            result.Add("current_island", MapFacade.Instance.GetMaxIslandReachedIndex());
            result.Add("purchase_count", PlayerFacade.Instance.GetStats().PurchasesCount);
            // Uses local DateTime.Now. The cast truncates TotalDays toward zero, so 2.9 days
            // reports 2. A last purchase date later than now gives a negative count.
            result.Add("days_since_last", (int)DateTime.Now.Subtract(PlayerFacade.Instance.GetStats().LastPurchaseDate).TotalDays);
            return result;
        }

        /// <summary>
        /// Same common fields and progress keys as DataForBuyingShopProduct, but without the
        /// purchase count and days-since-last stats.
        /// </summary>
        public static Dictionary<string, object> DataForBuyingShopProductIntent(string id, int quantity, string curreny, decimal cost)
        {
            var result = new Dictionary<string, object>();

            result.Append(FillCommonDictionaryShopProducts(id, quantity, curreny, cost));
            result.Add("stages_completed",  MapFacade.Instance.GetCompletedStages());
            result.Add("current_island",  MapFacade.Instance.GetMaxIslandReachedIndex());
            return result;
        }

        /// <summary>
        /// Holds the item id, quantity, currency and price shared by both shop-product builders, so
        /// both events use the same key names.
        /// </summary>
        private static Dictionary<string, object> FillCommonDictionaryShopProducts(string id, int quantity, string curreny, decimal cost)
        {
            return new Dictionary<string, object>
            {
                {"item_id", id },
                {"item_qty", quantity },
                {"item_price_currency", curreny },
                {"item_price", cost }
            };
        }

        public static Dictionary<string, object> DataForCoinsSpent(string type, int coinsSpent)
        {
            return new Dictionary<string, object>
            {
                {"type", type },
                {"coins_spent", coinsSpent }
            };
        }

        /// <summary>
        /// Island and coin balance come from the caller. Patch, placed-model, personal-model and
        /// login-day figures are read from the facades at call time.
        /// </summary>
        public static Dictionary<string, object> DataForIslandCompleted(int currentIsland, int coinsBalance)
        {
            return new Dictionary<string, object>
            {
                {"current_island", currentIsland},
                { "coins_balance", coinsBalance },
                { "extra_patches_bought", BaseFacade.Instance.GetActiveExtraPatchesCount() },
                { "placed_models", BaseFacade.Instance.GetPlacedModelsCount() },
                { "personal_models", PlayerFacade.Instance.GetStats().PersonalModelsCount },
                { "days_since_join", PlayerFacade.Instance.GetDaysSinceJoin()},
                { "cumulative_days", PlayerFacade.Instance.GetStats().CumulativeLoginDays}
            };
        }

        /// <summary>
        /// stagesCompleted is taken from the caller, while current_island is still read from
        /// MapFacade when the method runs.
        /// </summary>
        public static Dictionary<string, object> DataForFirstPurchase(string id, string currency, decimal price, int stagesCompleted)
        {
            return new Dictionary<string, object>
            {
               { "item_id",  id},
               { "item_price_currency", currency},
               { "item_price", price},
               { "stages_completed", stagesCompleted},
               { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() }
            };
        }

        public static Dictionary<string, object> DataForOutOfResources(int currentIsland, int coinsBalance, int gemsBalance, string outOfType)
        {
            return new Dictionary<string, object>
            {
                {"current_island", currentIsland},
                { "coins_balance", coinsBalance },
                { "gems_balance", gemsBalance },
                { "out_of", outOfType },
            };
        }

        public static Dictionary<string, object> DataForFirstHyperCube(int currentIsland, string modelId, int coinsBalance)
        {
            return new Dictionary<string, object>
            {
                {"current_island", currentIsland},
                { "model_id", modelId},
                { "coins_balance", coinsBalance },
                { "stages_completed",  MapFacade.Instance.GetCompletedStages() }
            };
        }

        public static Dictionary<string, object> DataForFirstModelSold(int currentIsland, string modelId, int coinsBalance)
        {
            return new Dictionary<string, object>
            {
                {"current_island", currentIsland},
                { "model_id", modelId},
                { "coins_balance", coinsBalance },
                { "stages_completed", MapFacade.Instance.GetCompletedStages()}
            };
        }

        /// <summary>
        /// model_id takes the caller's blueprint name rather than a challenge field. The challenge
        /// is used only to add stage_id when it is a stage challenge.
        /// </summary>
        public static Dictionary<string, object> DataForMissplacedVoxel(string blueprintDefName, int currentIsland, bool isPlayerInTutorial, ChallengeDefinition challengeDefinition)
        {
            var result = new Dictionary<string, object>();
            result.Add("model_id", blueprintDefName);
            result.Add("current_island", currentIsland);
            result.Add("is_tutorial", isPlayerInTutorial);
            result.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
            AddStageId(challengeDefinition, ref result);
            return result;
        }

        /// <summary>
        /// Same payload as the misplaced-voxel builder plus "wasIncorrect". The helper adds
        /// stage_id only for stage challenges.
        /// </summary>
        public static Dictionary<string, object> DataForErasedVoxel(string blueprintDefName, int currentIsland, bool isPlayerInTutorial, ChallengeDefinition challengeDefinition, bool wasIncorrect)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("model_id", blueprintDefName);
            data.Add("current_island", currentIsland);
            data.Add("is_tutorial", isPlayerInTutorial);
            data.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
            data.Add("wasIncorrect", wasIncorrect);
            AddStageId(challengeDefinition, ref data);
            return data;
        }

        /// <summary>
        /// Looks up whether the model belongs to one of the player's collections before building
        /// the payload.
        /// </summary>
        public static Dictionary<string, object> DataForPlaceModel(string modelId, ModelRarity modelRarity, string spotId)
        {
            // A null result from GetOwnerCollectionOf is read as "not collectible"; any non-null
            // collection sets collectible to true.
            UserCollection completedUserCollection = PlayerFacade.Instance.GetPlayer().Collections.GetOwnerCollectionOf(modelId);

            return new Dictionary<string, object>
            {
                {"model_id", modelId},
                { "spot_id", spotId},
                { "stages_completed", MapFacade.Instance.GetCompletedStages() },
                { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() },
                { "model_rarity", (int)modelRarity },
                { "collectible", (completedUserCollection != null) }
            };
        }

        public static Dictionary<string, object> DataForReplaceModel(string modelId, ModelRarity modelRarity, string spotId, string prevModelId, bool isFirst)
        {
            return new Dictionary<string, object>
            {
                {"model_id", modelId},
                { "prev_model_id", prevModelId},
                { "spot_id", spotId},
                { "stages_completed", MapFacade.Instance.GetCompletedStages() },
                { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() },
                { "model_rarity", (int)modelRarity },
                { "is_first", isFirst }
            };
        }

        public static Dictionary<string, object> DataForRemoveModel(string modelId, ModelRarity modelRarity, string spotId, bool isFirst)
        {
            return new Dictionary<string, object>
            {
                {"model_id", modelId},
                { "spot_id", spotId},
                { "stages_completed", MapFacade.Instance.GetCompletedStages() },
                { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() },
                { "model_rarity", (int)modelRarity },
                { "is_first", isFirst }
            };
        }

        public static Dictionary<string, object> DataForStartupApplication(bool firstLaunch, float time)
        {
            return new Dictionary<string, object>
            {
                {"first_launch", firstLaunch},
                { "time", time}
            };
        }

        public static Dictionary<string, object> DataForRateRandomModel(string vote, string modelId, int currentIsland, int retries)
        {
            return new Dictionary<string, object>
            {
                {"vote", vote},
                { "model_id", modelId},
                { "current_island", currentIsland },
                { "retries", retries }
            };
        }

        /// <summary>
        /// Counts are derived from the blueprint: voxels_qty is the length of VoxelsDef and colors
        /// is the length of Palette. Session counters come from FreeModeData, and the "undo" key
        /// carries BombsUsed. Camera flags come from the passed controller.
        /// </summary>
        public static Dictionary<string, object> DataForFinishFreeMode(string endReason, BlueprintDefinition bpDefinition, string blueprintDifficulty, FreeModeData freeModeData,
            Game.Logic.Gameplay.CameraController camera)
        {
            return new Dictionary<string, object>
            {
                {"end_reason", endReason },
                { "voxels_qty", bpDefinition.VoxelsDef.Length },
                { "colors", bpDefinition.Palette.Length },
                { "difficulty", blueprintDifficulty },
                { "elapsed_time", freeModeData.ElapsedTime },
                { "tool_erased", freeModeData.ToolErasedVoxels },
                { "hold_erased", freeModeData.HoldErasedVoxels },
                { "painted_voxels", freeModeData.PaintedVoxels },
                { "undo", freeModeData.BombsUsed },
                { "frontviewed", freeModeData.FrontViewCount},
                { "shared", freeModeData.Shared },
                { "user_zoomed_camera", camera.UserUsedCameraZoom },
                { "user_rotated_camera", camera.UserUsedCameraRotation },
                { "user_panned_camera", camera.UserUsedCameraPan }
            };
        }

        public static Dictionary<string, object> DataForStartFreeMode(bool firstTime, string from)
        {
            return new Dictionary<string, object>
            {
                {"first_time", firstTime },
                { "from", from }
            };
        }

        public static Dictionary<string, object> DataForCantSaveFreeMode(string errorId)
        {
            return new Dictionary<string, object>
            {
                { "error", errorId }
            };
        }

        public static Dictionary<string, object> DataForPaginationError(string blueprintId, int blueprintVerion)
        {
            return new Dictionary<string, object>
            {
                { "id", blueprintId },
                { "version", blueprintVerion }
            };
        }

        public static Dictionary<string, object> DataForViewShop()
        {
            return new Dictionary<string, object>
            {
                { "stages_completed", MapFacade.Instance.GetCompletedStages() },
                { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() }
            };
        }

        public static Dictionary<string, object> DataForBuyingExtraPatch(string patchId)
        {
            return new Dictionary<string, object>
            {
                { "patch_id", patchId},
                { "stages_completed", MapFacade.Instance.GetCompletedStages() },
                { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() },
                { "extra_patches_bought", BaseFacade.Instance.GetActiveExtraPatchesCount() },
                { "placed_models", BaseFacade.Instance.GetPlacedModelsCount() },
                { "days_since_join", PlayerFacade.Instance.GetDaysSinceJoin()},
                { "cumulative_days", PlayerFacade.Instance.GetStats().CumulativeLoginDays}
            };
        }

        public static Dictionary<string, object> DataForPersonalModelRemoved(string blueprintId)
        {
            return new Dictionary<string, object>
            {
                { "id", blueprintId},
            };
        }

        /// <summary>
        /// Every value except the constant keys is read from facades at call time. first_time
        /// inverts HasEverTimeSkipped, so a player who has never skipped reports true.
        /// </summary>
        public static Dictionary<string, object> DataForTimeSkipperClicked()
        {
            return new Dictionary<string, object>
            {
                { "first_time", !PlayerFacade.Instance.GetStats().HasEverTimeSkipped},
                { "stages_completed", MapFacade.Instance.GetCompletedStages() },
                { "current_island", MapFacade.Instance.GetMaxIslandReachedIndex() },
                { "coins_balance", WalletFacade.Instance.GetSoftCurrency()  },
                { "extra_patches_bought", BaseFacade.Instance.GetActiveExtraPatchesCount() },
                { "placed_models", BaseFacade.Instance.GetPlacedModelsCount() },
                { "level", PlayerFacade.Instance.GetUserLevel() },
                { "days_since_join", PlayerFacade.Instance.GetDaysSinceJoin()},
                { "cumulative_days", PlayerFacade.Instance.GetStats().CumulativeLoginDays}
                
            };
        }

        public static Dictionary<string, object> DataForTimeSkipperAdWatched(bool watched)
        {
            return new Dictionary<string, object>
            {
                { "watched", watched},
            };
        }

        public static Dictionary<string, object> DataForAllSpotsCollected(int softCurrency, int hardCurrency, int spotsCollected)
        {
            return new Dictionary<string, object>
            {
                { "sc_amount", softCurrency },
                { "hc_amount", hardCurrency },
                { "spots_collected", spotsCollected }
            };
        }

        public static Dictionary<string, object> DataForErrorReloadEvent(string errorType, string errorData)
        {
            return new Dictionary<string, object>
            {
                {"type", errorType },
                { "data", errorData }
            };
        }

        public static Dictionary<string, object> DataForShowRanking(int ranking, int grade)
        {
            return new Dictionary<string, object>
            {
                {"rank_number", ranking },
                { "stars", grade }
            };
        }

        public static Dictionary<string, object> DataForPlayLimitedHypercube(int hypercubesAvailable)
        {
            return new Dictionary<string, object>
            {
                { "hypercubes_available", hypercubesAvailable }
            };
        }

        /// <summary>
        /// duplicate is true only when the player holds more than one copy, for example Quantity 2
        /// gives true and 1 gives false. rarity is stored as the raw enum value, unlike the int
        /// cast used elsewhere.
        /// </summary>
        public static Dictionary<string, object> DataForObtainsCollectibleModel(InventoryItem item, string collectionId, bool hasCompletedCollection)
        {
            return new Dictionary<string, object>
            {
                { "finishes_collection", hasCompletedCollection },
                { "collection_id", collectionId },
                { "model_id", item.ModelId },
                { "rarity", item.Rarity },
                { "duplicate", item.Quantity > 1 }

            };        
        }

        /// <summary>
        /// collectible follows the same rule as DataForPlaceModel: any owning collection found for
        /// the blueprint means true. rarity is passed through as the caller's string.
        /// </summary>
        public static Dictionary<string, object> DataForSharedModel(string blueprintId, string from, string rarity)
        {
            UserCollection completedUserCollection = PlayerFacade.Instance.GetPlayer().Collections.GetOwnerCollectionOf(blueprintId);
            
            return new Dictionary<string, object>
            {
                { "model_id", blueprintId },
                {"from", from },
                { "collectible", (completedUserCollection != null) },
                {"rarity",  rarity}
            };
        }

        /// <summary>
        /// The ad space is named after the current state logic's Name, so the value changes with
        /// whichever game state is active.
        /// </summary>
        public static Dictionary<string, object> DataForBannerShown()
        {
            string gameName = Logic.GameLogic.Instance.StateLogic.Name;
            return new Dictionary<string, object>
            {
                {"ad_space",gameName },
            };
        }

        /// <summary>
        /// Sends the enum name with its original casing, unlike the lowercased form
        /// GetAmplitudeModelType produces.
        /// </summary>
        public static Dictionary<string, object> DataForIntersititalShown(ChallengeDefinition.GameMode modelType)
        {
            return new Dictionary<string, object>
            {
                {"ad_space",modelType.ToString() },
            };
        }

        /// <summary>
        /// blueprintId is optional; when omitted, model_id carries the default value instead of a
        /// model.
        /// </summary>
        public static Dictionary<string, object> DataForDailyRewardCollect(int dayNumber, bool isComplete, string blueprintId = "")
        {
            return new Dictionary<string, object>
            {
                { "day", dayNumber },
                { "model_id", blueprintId },
                { "is_complete", isComplete }
            };
        }

        public static Dictionary<string, object> DataForViewMap(string islandId)
        {
            return new Dictionary<string, object>
            {
                {"island_id", islandId },
            };
        }

        public static Dictionary<string, object> DataForCollectionView(string userCollectionCollectionId)
        {
            return new Dictionary<string, object>
            {
                { "collection_id", userCollectionCollectionId },
            };
        }

        /// <summary>
        /// The power-up type is sent as its enum name, and model_type is the caller's string, not
        /// derived from a ChallengeDefinition.
        /// </summary>
        public static Dictionary<string, object> DataForPowerUp(PowerUpType powerUpType, string blueprintId, string gameType)
        {
            return new Dictionary<string, object>
            {
                {"type", powerUpType.ToString()},
                {"model_id", blueprintId},
                {"model_type", gameType}
            };
        }
    }
}
