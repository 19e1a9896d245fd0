/*
 * Shows the periodic reward button as the view of a PeriodicRewardPresenter. Awake builds the
 * presenter from the player's next claim date, a system clock and a claim command. Start hides the
 * button when the feature is off, otherwise it hooks up the click and tells the presenter the view
 * is ready. The presenter then calls either ShowAsReadyToClaim or ShowCountdown. While a countdown
 * exists, Update rewrites its text every frame. When time runs out, the countdown calls the
 * presenter's OnTimerEnded.
 */
using System;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Api.Effects;
using Game.Facades;
using Game.PeriodicReward;
using Game.PeriodicReward.Presentation;
using Game.UI.Popups.Gameplay;
using Game.Utils;
using Game.Utils.Infrastructure;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PeriodicRewardButton : MonoBehaviour, IPeriodicRewardView
{
    public GameObject Badge;
    public TextMeshProUGUI CountDown;
    public GameObject CollectAnimationRoot;
    private PeriodicRewardPresenter _presenter;
    private CountDown _countDown;
    private Animator _animator;

    private void Awake()
    {
        var getNextClailDate = new GetNextClaimDate(AbstractFacade<PlayerFacade>.Instance.GetPlayer());
        var claimReward = new ClaimPeriodicReward(GameInstances.commandsManager);
        _presenter = new PeriodicRewardPresenter(this, getNextClailDate, new SystemClock(), claimReward);
    }
    
    void Start()
    {
        // The animator is found here in Start. The presenter is only told the view is ready
        // further down, so the Show methods that play animations come after this lookup.
        _animator = GetComponentInChildren<Animator>();

        var featureIsAvailable = AbstractFacade<FeatureService>.Instance.IsPeriodicRewardEnabled();
        gameObject.SetActive(featureIsAvailable);
            
        // With the feature off, the method returns before adding the click listener or starting
        // the presenter, so the button never shows any state.
        if (!featureIsAvailable) 
        {
            gameObject.SetActive(false);
            return;
        }

        GetComponent<Button>().onClick.AddListener(ClaimPeriodicReward);
        _presenter.OnViewInitialized();
    
    }

    void Update()
    {
        if(_countDown != null) CountDown.text = _countDown.GetRemaningTime();
    }
    
    private void ClaimPeriodicReward()
    {
        _presenter.ClaimReward();
    }

    public void ShowAsReadyToClaim()
    {
        _animator.Play("PeriodicRewardButtonActive");
        ShowBadge();
        CountDown.gameObject.SetActive(false);
        // Clearing the countdown stops Update from overwriting the text.
        _countDown = null;
    }

    public void ShowCountdown(double millisecondsLeft)
    {
        _animator.Play("PeriodicRewardButtonIdle");
        HideBadge();
        // Replaces any earlier countdown. The callback tells the presenter when this one reaches
        // zero.
        _countDown = new CountDown(millisecondsLeft, new SystemClock(), () => _presenter.OnTimerEnded());
        CountDown.gameObject.SetActive(true);
    }
    
    private void ShowBadge()
    {
        Badge.gameObject.SetActive(true);
    }

    private void HideBadge()
    {
        Badge.gameObject.SetActive(false);
    }
    
    public void ShowPowerUpReward(AddPowerUp addPowerUp)
    {
        var popupParameters = new PowerUpIntroPopupParameters {PowerUp = addPowerUp.Type,Autoclose = true};
        MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PowerUpIntroPopup", popupParameters, UIPopupShowMode.SHOW_IMMEDIATELY);
    }

    public void ShowGemsCurrenciesReward()
    {
        ShowCurrencyRewardAnimation("CollectAllGems");
    }

    public void ShowCubesCurrenciesReward()
    {
        ShowCurrencyRewardAnimation("CollectAllCubes");
    }

    private void ShowCurrencyRewardAnimation(string animationName)
    {
        // The collect effect task receives both the animation name and the root object to play it
        // under.
        var parameter = new TaskParams<string,GameObject> (animationName, CollectAnimationRoot);
        TaskConfiguredManager.Instance.Execute("CollectAllFx", parameter);
    }
    
}

/// <summary>
/// A countdown whose end time is fixed when it is built, from the clock's current time plus the
/// given milliseconds. Reading the remaining time is also what fires the finish callback.
/// </summary>
internal class CountDown
{
    
    private readonly IClock _clock;
    private readonly Action _onFinish;
    private readonly DateTime _end;
    private bool _isRunning;

    public CountDown(double millisecondsInFuture, IClock clock, Action onFinish)
    {
        _clock = clock;
        _onFinish = onFinish;
        _end = _clock.Now().AddMilliseconds(millisecondsInFuture);
        _isRunning = true;
    }
    public string GetRemaningTime()
    {
        TimeSpan ts = _end-_clock.Now();

        // The callback fires on the first read at or after the end time. _isRunning then stays
        // false, so it never fires again.
        if (_isRunning && ts.TotalMilliseconds <= 0)
        {
            _onFinish();
            _isRunning = false;
            return "00:00:00";
        }
        // Formats hours, minutes and seconds. For example, 3,725,000 ms left gives "01:02:05".
        return AddZero(ts.Hours) + ":" + AddZero(ts.Minutes) + ":" + AddZero(ts.Seconds);
    }

    private static string AddZero(int value){
        // Pads single digits with a leading zero: 5 becomes "05", while 12 stays "12".
        return value>9 ? value.ToString(): "0"+value;
    }
}
