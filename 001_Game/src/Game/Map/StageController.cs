/*
 * Acts as the map object for one stage: it picks the stage's animation and localized label from
 * the stage state, handles taps, and loads the blueprint thumbnail into the model sprite once the
 * stage is completed. Initialize must run first; it wires the child grade view and
 * StageControllerAnimation and registers this object under the stage id so task triggers can call
 * DoAnimation. Tapping an activated stage starts its story level. Tapping a deactivated one sends
 * an activation command; on success the purchase animation plays and the level starts a second
 * later, and on failure the reason is reported. Tapping a completed stage opens a model preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.Tweening;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Blueprints;
using Game.Data.Player.World.Events;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.Menu;
using Game.Metrics;
using Game.PlayerData;
using Game.Settings;
using Game.TaskTriggers;
using Game.Trades;
using Game.UI;
using Game.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Map
{
  public class StageController : MapPurcheseableGameObject, IAnimableComponent
  {
    private const string SELECT_MODEL_SOUND = "Select_model";
    private Stage _stage;
    private StageControllerAnimation stageAnimation;
    private GradeViewController _gradeViewController;
    private SpriteRenderer spriteModel;
    private bool startingLevel;
    /// <summary>
    /// Holds the model's original x scale, captured by the first FixScale call, so every later
    /// thumbnail is scaled from the original value and not from an already adjusted one.
    /// </summary>
    private float? modelBaseScale;

    /// <summary>
    /// Completed-stage previews open only after the tutorial has been completed.
    /// </summary>
    private bool ModelPreviewEnabled => AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial();

    private MapFacade MapFacade => AbstractFacade<MapFacade>.Instance;

    /// <summary>
    /// _stage must be assigned before RegisterComponent, because ComponentId reads _stage.Id.
    /// stageAnimation.Initialize must run before UpdateView or any tap. The lookup of
    /// "modelParent/model" throws if that child path is missing.
    /// </summary>
    public void Initialize(Stage stage)
    {
      this._stage = stage;
      this._gradeViewController = this.GetComponentInChildren<GradeViewController>();
      this.startingLevel = false;
      this.RegisterComponent();
      this.spriteModel = this.transform.Find("modelParent").Find("model").GetComponent<SpriteRenderer>();
      stage.stageActivated += new EventHandler<ActivateStageEventArgs>(this.OnStageActivated);
      stage.stageCompleted += new EventHandler<CompleteStageEventArgs>(this.OnStageCompleted);
      this.stageAnimation = this.GetComponent<StageControllerAnimation>();
      this.stageAnimation.Initialize(this._gradeViewController);
    }

    public override void SetLayer(int layer) => this.spriteModel.sortingOrder = layer;

    /// <summary>
    /// Activated, or the DebugIgnoreLocks setting, takes priority; a state outside the three listed
    /// gets no animation, but its label is still refreshed.
    /// </summary>
    public void UpdateView()
    {
      if (GameSettings.DebugIgnoreLocks || this.IsActivated())
        this.SetActivatedState();
      else if (this._stage.State == StageState.Deactivated)
        this.SetDeactivatedState();
      else if (this._stage.State == StageState.Completed)
        this.SetCompletedState();
      this.RefreshText();
    }

    private bool IsActivated() => this._stage.State == StageState.Activated;

    /// <summary>
    /// Fills the localization template values. For example, a deactivated, unlocked stage numbered
    /// 3 gets STAGE_NUMBER 3 and STATE "INACTIVE", while any state not listed falls back to
    /// "LOCKED".
    /// </summary>
    private void RefreshText()
    {
      Dictionary<string, object> dictionary = new Dictionary<string, object>()
      {
        {
          "STAGE_NUMBER",
          this._stage.Number
        },
        {
          "STAGE_COST",
          this._stage.Cost.GetScAmount()
        }
      };
      switch (this._stage.State)
      {
        case StageState.Deactivated:
          if (this._stage.IsLocked)
          {
            dictionary.Add("STATE", "LOCKED");
            break;
          }
          dictionary.Add("STATE", "INACTIVE");
          break;
        case StageState.Activated:
          dictionary.Add("STATE", "ACTIVE");
          break;
        case StageState.Completed:
          dictionary.Add("STATE", "COMPLETED");
          break;
        default:
          dictionary.Add("STATE", "LOCKED");
          break;
      }
      LocalizationHelper.RefreshTemplateLabels(this.gameObject, dictionary);
    }

    private void SetActivatedState() => this.stageAnimation.StageActivated();

    /// <summary>
    /// A stage still waiting for its unlock animation (AnimateActivated) keeps the locked look, so
    /// that CheckActivationAnimation can then play the unlock.
    /// </summary>
    private void SetDeactivatedState()
    {
      if (this._stage.IsLocked || this._stage.AnimateActivated)
        this.stageAnimation.StageLocked();
      else
        this.stageAnimation.StageBuy();
    }

    /// <summary>
    /// While a completion animation is pending, the idle view is skipped so that
    /// CheckCompletedAnimation can play the full sequence. The AutoComplete cheat bypasses this
    /// skip, since CompleteStage calls back here to show the result.
    /// </summary>
    private void SetCompletedState()
    {
      if (this._stage.AnimateCompleted && !CheatTool.Instance.AutoComplete)
        return;
      this.stageAnimation.StageCompletedIdle(this._stage.Grade);
      this.LoadStageThumbnail();
    }

    /// <summary>
    /// Runs the unlock animation once: it sets AnimateActivatedDone and clears AnimateActivated, so
    /// later UpdateView calls show the buy state instead of the locked one.
    /// </summary>
    public void CheckActivationAnimation()
    {
      if (!this._stage.AnimateActivated)
        return;
      this.stageAnimation.StageUnlocked();
      this._stage.AnimateActivatedDone = true;
      this._stage.AnimateActivated = false;
    }

    /// <summary>
    /// Same one-shot pattern for completion; clearing the flag lets SetCompletedState show the idle
    /// view afterwards.
    /// </summary>
    public void CheckCompletedAnimation()
    {
      if (!this._stage.AnimateCompleted)
        return;
      this.stageAnimation.StageCompleted(this._stage.Grade);
      this._stage.AnimateCompleted = false;
      this.LoadStageThumbnail();
    }

    private void LoadStageThumbnail() => this.StartCoroutine(this.LoadTexture(this._stage.BlueprintId, this._stage.BlueprintVersion, this._stage.thumbnailUrl));

    /// <summary>
    /// Yields on the AsyncResult; if it fails or returns no texture, the error code and message are
    /// logged and the current sprite is kept.
    /// </summary>
    private IEnumerator LoadTexture(string blueprintId, int blueprintVersion, string thumbnailUrl)
    {
      AsyncResult<Texture2D> getTexture = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintThumbnail(blueprintId, blueprintVersion, thumbnailUrl);
      yield return getTexture;
      if (getTexture.Success && getTexture.Data != null)
        this.SetSprite(getTexture.Data);
      else
        Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
    }

    private void SetSprite(Texture2D image)
    {
      if (this.spriteModel == null)
        return;
      Texture2D texture = image;
      Rect rect = new Rect(0.0f, 0.0f, texture.width, texture.height);
      Vector2 pivot = new Vector2(0.5f, 0.5f);
      this.spriteModel.sprite = Sprite.Create(texture, rect, pivot);
      this.FixScale(image);
    }

    /// <summary>
    /// Keeps the displayed width tied to a 256-pixel reference. With a base scale of 0.5 and a
    /// 512-pixel-wide texture, scale = 256 * 0.5 / 512 = 0.25. The y scale is set equal to x.
    /// </summary>
    private void FixScale(Texture2D image)
    {
      if (!this.modelBaseScale.HasValue)
        this.modelBaseScale = this.spriteModel.transform.localScale.x;
      float scale = 256f * this.modelBaseScale.Value / image.width;
      this.spriteModel.transform.localScale = new Vector2(scale, scale);
    }

    /// <summary>
    /// Follows the same path as a tap, but without the cheat branch or the completed-stage preview.
    /// </summary>
    public void BuyAndPlayLevel()
    {
      if (GameSettings.DebugIgnoreLocks || this.IsActivated())
        this.PlayStoryLevel();
      else if (this._stage.State == StageState.Deactivated)
        GameInstances.commandsManager.ActivateStage(this._stage.Id, new Action<Validation>(this.OnActivateValidation));
    }

    public override void OnTap()
    {
      // With AutoComplete on, every tap completes the stage through the cheat tool, whatever the
      // stage's state.
      if (CheatTool.Instance.AutoComplete)
        CheatTool.Instance.CompleteStage(this._stage, new Action(this.SetCompletedState));
      else if (GameSettings.DebugIgnoreLocks || this.IsActivated())
      {
        this.PlayStoryLevel();
      }
      else
      {
        if (this._stage.State == StageState.Deactivated)
        {
          GameInstances.commandsManager.ActivateStage(this._stage.Id, new Action<Validation>(this.OnActivateValidation));
        }
        else
        {
          if (this._stage.State != StageState.Completed)
            return;
          // The preview gets this stage's blueprint plus every completed stage on every island
          // returned by MapFacade.
          List<PreviewItemData> blueprintIdsList = this.GetBlueprintIdsList();
          if (!this.ModelPreviewEnabled)
            return;
          new ChallengeNavigationService().PreviewModel(this._stage.BlueprintId, this._stage.BlueprintVersion, "StageModelPreviewPopup", blueprintIdsList);
          this.PlaySound("Select_model");
        }
      }
    }

    private List<PreviewItemData> GetBlueprintIdsList()
    {
      List<PreviewItemData> blueprintIdsList = new List<PreviewItemData>();
      foreach (Island island in (IEnumerable<Island>) this.MapFacade.GetIslands())
      {
        foreach (Stage stage in island.Stages)
        {
          if (stage.State == StageState.Completed)
            blueprintIdsList.Add(new PreviewItemData(stage.BlueprintId, stage.BlueprintVersion));
        }
      }
      return blueprintIdsList;
    }

    /// <summary>
    /// startingLevel blocks a second start from repeated taps or from the post-purchase coroutine.
    /// Only Initialize resets it, so this controller starts its level once.
    /// </summary>
    private void PlayStoryLevel()
    {
      if (this.startingLevel)
        return;
      this.startingLevel = true;
      MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Stage_select"));
      new ChallengeNavigationService().PlayStoryLevel(this._stage, null, GameState.IslandMap);
    }

    /// <summary>
    /// On failure, the blocked sound plays, then a message that depends on the cause: a popup for
    /// CantAfford, or the "StageLockedMessage" task with the stage and island ids for Locked; other
    /// causes get only the sound. The buy-level analytics event is sent on both paths with a
    /// success flag. A successful purchase also reports the stage's SC cost as coins spent.
    /// </summary>
    private void OnActivateValidation(Validation validation)
    {
      if (!validation.Success)
      {
        MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Stage_blocked"));
        if (validation.Cause == RejectCause.CantAfford)
          this.ShowMessagePopupNoCoins();
        else if (validation.Cause == RejectCause.Locked)
          TaskConfiguredManager.Instance.Execute("StageLockedMessage", new
          {
            stageId = this._stage.Id,
            islandId = this._stage.Island.Id
          });
        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_BUY_LEVEL, MetricsDataGenerator.DataForUnlockStage(this._stage, false));
      }
      else
      {
        MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Stage_buy"));
        this.stageAnimation.StageBought();
        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_BUY_LEVEL, MetricsDataGenerator.DataForUnlockStage(this._stage, true));
        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_MONT_COIN_SPENT, MetricsDataGenerator.DataForCoinsSpent("stage", this._stage.Cost.GetScAmount()));
        this.StartCoroutine(this.WaitForAnimationAndGoToPlayStage());
      }
    }

    private IEnumerator WaitForAnimationAndGoToPlayStage()
    {
      // The one-second wait lets the bought animation play before the level starts.
      yield return new WaitForSeconds(1f);
      this.PlayStoryLevel();
    }

    private void OnStageActivated(object sender, ActivateStageEventArgs args)
    {
    }

    private void OnStageCompleted(object sender, CompleteStageEventArgs args)
    {
    }

    /// <summary>
    /// Removing a newly created delegate works because delegate equality compares the target and
    /// the method.
    /// </summary>
    private void OnDestroy()
    {
      this._stage.stageActivated -= new EventHandler<ActivateStageEventArgs>(this.OnStageActivated);
      this._stage.stageCompleted -= new EventHandler<CompleteStageEventArgs>(this.OnStageCompleted);
      this.UnregisterComponent();
    }

    public string ComponentId => this._stage.Id;

    public GameObject GetGameObject() => this.gameObject;

    public void RunTweens(bool forward = true, Action onComplete = null)
    {
    }

    public void StopTweens()
    {
    }

    public void RegisterComponent() => GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(this.ComponentId, this);

    /// <summary>
    /// Skips unregistering when the trigger manager instance is null.
    /// </summary>
    public void UnregisterComponent()
    {
      if (GameTaskTriggersManager.GetInstance() == null)
        return;
      GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(this.ComponentId);
    }

    /// <summary>
    /// "complete" repeats CheckCompletedAnimation without checking AnimateCompleted; "unlocked"
    /// reapplies the deactivated view; any other id plays the pulse.
    /// </summary>
    public void DoAnimation(string animId)
    {
      if (animId == "complete")
      {
        this.stageAnimation.StageCompleted(this._stage.Grade);
        this._stage.AnimateCompleted = false;
        this.LoadStageThumbnail();
      }
      else if (animId == "unlocked")
      {
        this.SetDeactivatedState();
      }
      else
      {
        Debug.Log("Animating Stage");
        this.CenteredGrowPingPong(this.gameObject);
      }
    }

    /// <summary>
    /// Scales the object to 110% and raises it by 0.034 local units over 0.7 seconds, with
    /// ease-in-out, ping-ponging back and forth; both targets come from the transform's values at
    /// the time of the call.
    /// </summary>
    private void CenteredGrowPingPong(GameObject go)
    {
      TweenScale.Begin(go, 0.7f, go.transform.localScale * 1.1f).SetPlayMethod(Tweener.Method.EaseInOut).SetPlayStyle(Tweener.Style.PingPong);
      TweenPosition.Begin(go, 0.7f, new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 0.034f, go.transform.localPosition.z)).SetPlayMethod(Tweener.Method.EaseInOut).SetPlayStyle(Tweener.Style.PingPong);
    }

    private void PlaySound(string audioClip) => MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + audioClip));
  }
}
