/*
 * Shows the player's soft and hard currency, level and XP bar at the top of a screen, and animates
 * changes to them. Each HUD keeps its own last-shown values (_currentSc, _currentHc, _currentXp).
 * On every change event it compares them to the facades' live values, and only the most recently
 * awakened HUD animates the difference. All others just write the new numbers. With
 * DeferredRefresh set, the HUD subscribes to no facade events, and updates happen only through
 * explicit Refresh calls. DisplayHud uses this to tween the HUD in, refresh, hold for the
 * animation time and tween it out. XP animation runs in Update, and currency text counts up in
 * coroutines.
 */
using System;
using System.Collections;
using Garvotor.Sound;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class MainHUD : MonoBehaviour
    {
        public Button SettingsButton;
        public Button AddHcButton;
        public Button AddScButton;
        public AvatarIdImage Avatar;
        public Slider XpBar;
        public TMPro.TextMeshProUGUI LvlTxt;
        public TMPro.TextMeshProUGUI LvlProgressTxt;
        public TMPro.TextMeshProUGUI ScTxt;
        public TMPro.TextMeshProUGUI HcTxt;
        public Animator ScGlowAnimator;
        public Animator HcGlowAnimator;
        public Animator ProfileGlowAnimator;
        public Transform ScAnimHolder;
        public Transform HcAnimHolder;
        public Transform XpAnimHolder;
        public bool DeferredRefresh;

        /// <summary>
        /// The XP timeline: the bar holds for XpAnimDuration (1.2 s), then fills during the
        /// remaining TotalTime − XpAnimDuration (0.8 s). TotalTime is also DisplayHud's hold time.
        /// </summary>
        private const float XpAnimDuration = 1.2f;
        private const float CurrencyAnimDuration = 1.5f;
        private const float TotalTime = 2.0f;

        private const string AddGem = "addGems";
        private const string RemoveGem = "removeGems";

        private const string AddCoins = "addCoins";
        private const string RemoveCoins = "removeCoins";

        private const string AddXp = "addXp";
        private const string XpReward = "xpReward";

        private Animator _xpRewardAnimator;
        private Animator _scAnimator;
        private Animator _hcAnimator;

        private int _currentSc;
        private int _currentHc;
        private int _currentXp;

        /// <summary>
        /// When set, it allows one "+N" popup on the next positive soft-currency change, then it is
        /// cleared.
        /// </summary>
        private bool _showScNumbers;

        private float _elapsedTime;
        private float _xpTarget;
        private float _xpSource;

        private SoundChannel _xpSoundChannel;
        private SoundChannel _currencySoundChannel;

        /// <summary>
        /// A static counter shared by all HUD instances. Each Awake bumps it and takes the new
        /// value as its own index.
        /// </summary>
        private static int HudsCount;
        private int _hudIndex;

        /// <summary>
        /// True only for the HUD whose index equals the count. For example, with HUDs awakened as 1
        /// and 2, only HUD 2 animates. If HUD 2 is destroyed, the count drops to 1 and HUD 1
        /// animates again. If HUD 1 is destroyed instead, the count is 1 and HUD 2's index 2 no
        /// longer matches.
        /// </summary>
        private bool IsCurrentHud
        {
            get { return _hudIndex == HudsCount; }
        }

        public bool IsAnimatingXp { get; private set; }

        void Awake()
        {
            _hudIndex = HudsCount = HudsCount + 1;

            // These baselines are seeded before any listener exists, so the first Refresh in Start
            // finds no difference and writes text without animating.
            _currentSc = WalletFacade.GetSoftCurrency();
            _currentHc = WalletFacade.GetHardCurrency();
            _currentXp = PlayerFacade.GetUserXp();

            AddButtonsListeners();
        }

        void Start()
        {
            if (!DeferredRefresh)
            {
                WalletFacade.AddSoftCurrencyChangedListener(OnSoftCurrencyChanged);
                WalletFacade.AddHardCurrencyChangedListener(OnHardCurrencyChanged);
                PlayerFacade.AddXPChangedListener(OnUserXpChanged);
                PlayerFacade.AddUserProfileChangedListener(OnUserGenderChanged);
            }

            Refresh();
        }

        private PlayerFacade PlayerFacade
        {
            get { return AbstractFacade<PlayerFacade>.Instance; }
        }

        private WalletFacade WalletFacade
        {
            get { return AbstractFacade<WalletFacade>.Instance; }
        }

        private void AddButtonsListeners()
        {
            SettingsButton.onClick.AddListener(OnSettingsButtonClick);
            AddHcButton.onClick.AddListener(ShowShopPopup);
            AddScButton.onClick.AddListener(ShowShopPopup);
        }

        private void ShowShopPopup()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("ShopPopup");
        }

        private void OnSettingsButtonClick()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("SettingsPopup");
        }

        void OnDestroy()
        {
            HudsCount--;

            if (!DeferredRefresh)
            {
                WalletFacade.RemoveSoftCurrencyChangedListener(OnSoftCurrencyChanged);
                WalletFacade.RemoveHardCurrencyChangedListener(OnHardCurrencyChanged);
                PlayerFacade.RemoveXPChangedListener(OnUserXpChanged);
                PlayerFacade.RemoveUserProfileChangedListener(OnUserGenderChanged);
            }

            SettingsButton.onClick.RemoveListener(OnSettingsButtonClick);

            StopSoundChannel(_currencySoundChannel);
            StopSoundChannel(_xpSoundChannel);
        }

        public void Refresh()
        {
            OnSoftCurrencyChanged();
            OnHardCurrencyChanged();
            OnUserGenderChanged();
            OnUserXpChanged();
        }

        /// <summary>
        /// Lowers the displayed baseline by the reward, clamped at 0, so the next comparison
        /// animates the reward as a gain. For example, a wallet already holding 500 and a reward of
        /// 100 gives a baseline of 400. OnSoftCurrencyChanged then sees +100, plays addCoins and
        /// shows "+100". Non-positive quantities are ignored.
        /// </summary>
        public void ShowSoftCurrencyReward(int quantity)
        {
            if (quantity <= 0)
            {
                return;
            }

            _currentSc = Math.Max(_currentSc - quantity, 0);
            _showScNumbers = true;

            // With DeferredRefresh the animation waits for the later Refresh in DisplayHud.
            if (!DeferredRefresh)
            {
                OnSoftCurrencyChanged();
            }
        }

        /// <summary>
        /// The avatar is switched on once a profile exists but is never switched off here. Refresh
        /// runs either way.
        /// </summary>
        private void OnUserGenderChanged()
        {
            if (PlayerFacade.HasSetProfile())
            {
                Avatar.gameObject.SetActive(true);
            }

            Avatar.Refresh();
        }

        private void OnUserXpChanged()
        {
            // The non-animated branch shows the pre-challenge XP when a challenge result exists
            // and both level percent and previous XP are non-zero. For example, prevXp 30 and a
            // level max of 100 give a bar at 0.3.
            if (IsCurrentHud && _currentXp != PlayerFacade.GetUserXp())
            {
                AnimXpChange(_currentXp, PlayerFacade.GetUserXp());
                ProfileGlowAnimator.SetTrigger("Animate");
            }
            else
            {
                GameStateMap gameStateMap = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();
                float levelPercent = gameStateMap != null && gameStateMap.HasChallengeResult()
                                     && PlayerFacade.GetUserLevelPercent() != 0f && gameStateMap.GetPrevXp() > 0f
                    ? (float) gameStateMap.GetPrevXp() / (float) PlayerFacade.GetLevelMaxXp()
                    : PlayerFacade.GetUserLevelPercent();
                XpBar.value = levelPercent;
            }

            LvlTxt.text = PlayerFacade.GetUserLevel().ToString();

            LvlProgressTxt.text = string.Format("{0}/{1}", PlayerFacade.GetUserXp(), PlayerFacade.GetLevelMaxXp());

            _currentXp = PlayerFacade.GetUserXp();
        }

        /// <summary>
        /// Both ends are converted to fractions of the current level's max XP. For example, from 40
        /// to 70 with a max of 100 gives a bar set to 0.4 and a target of 0.7. The progress text
        /// shows the live XP immediately, not the animated value.
        /// </summary>
        public void AnimXpChange(int from, int to)
        {
            CreateXpRewardFx();
            XpBar.value = (float) from / PlayerFacade.GetLevelMaxXp();
            UpdateXpBySteps((float) from / PlayerFacade.GetLevelMaxXp(), (float) to / PlayerFacade.GetLevelMaxXp());
            LvlProgressTxt.text = string.Format("{0}/{1}", PlayerFacade.GetUserXp(), PlayerFacade.GetLevelMaxXp());
        }

        /// <summary>
        /// The effect object is instantiated under XpAnimHolder once per HUD and then replayed.
        /// </summary>
        private void CreateXpRewardFx()
        {
            if (_xpRewardAnimator == null)
            {
                GameObject rewardPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Main/XPRewardFx");
                _xpRewardAnimator = Instantiate(rewardPrefab, XpAnimHolder).GetComponent<Animator>();
            }

            _xpRewardAnimator.Play("Experiencie");
        }

        /// <summary>
        /// Runs every frame but acts only while IsAnimatingXp is set. For example, at 1.6 s the
        /// lerp factor is (1.6 − 1.2) / 0.8 = 0.5, so the bar is halfway. Past 2.0 s the bar snaps
        /// to the live level percent and the looping XP sound stops.
        /// </summary>
        public void Update()
        {
            if (!IsAnimatingXp)
            {
                return;
            }

            if (_elapsedTime <= TotalTime)
            {
                if (_elapsedTime >= XpAnimDuration)
                {
                    XpBar.value = Mathf.Lerp(_xpSource, _xpTarget, (_elapsedTime - XpAnimDuration) / (TotalTime - XpAnimDuration));
                }

                _elapsedTime += Time.deltaTime;
            }
            else
            {
                IsAnimatingXp = false;
                XpBar.value = PlayerFacade.GetUserLevelPercent();
                StopSoundChannel(_xpSoundChannel);
            }
        }

        private void UpdateXpBySteps(float from, float to)
        {
            _elapsedTime = 0.0f;
            _xpTarget = to;
            // When `to` is not above `from`, the fill starts from 0 rather than going backwards.
            // For example, from 0.9 to 0.2 fills from empty to 0.2.
            _xpSource = from < to ? from : 0f;
            IsAnimatingXp = true;
            StartCoroutine(StartHudAnim(XpAnimDuration));
        }

        /// <summary>
        /// The reward sound plays at once. The addXp sound starts when the bar begins filling after
        /// `delay`, and its channel is kept so Update and OnDestroy can stop it.
        /// </summary>
        private IEnumerator StartHudAnim(float delay)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(String.Format("{0}{1}", "AudioClips/Fx/", XpReward)));
            yield return new WaitForSeconds(delay);
            _xpSoundChannel = MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(String.Format("{0}{1}", "AudioClips/Fx/", AddXp)));
        }

        /// <summary>
        /// _currentSc is updated right after the count-up coroutine starts. The next event
        /// therefore compares against the new value, even if the text is still counting.
        /// </summary>
        private void OnSoftCurrencyChanged()
        {
            int scToAdd = WalletFacade.GetSoftCurrency() - _currentSc;
            if (IsCurrentHud && scToAdd != 0)
            {
                // The animation prefab is instantiated once per HUD under ScAnimHolder and reused.
                // The hard-currency path creates its own instance of the same prefab.
                if (_scAnimator == null)
                {
                    GameObject scAnim = AssetsManager.LoadPrefab("Prefabs/Screens/Main/RemoveRewardsAnim");
                    _scAnimator = Instantiate(scAnim, ScAnimHolder).GetComponent<Animator>();
                }

                string isAddingSc = scToAdd < 0 ? RemoveCoins : AddCoins;
                _scAnimator.Play(isAddingSc);

                if (scToAdd > 0 && _showScNumbers)
                {
                    GameObject scNumbersPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Main/SCNumbers");
                    GameObject scNumbers = Instantiate(scNumbersPrefab, ScAnimHolder);
                    scNumbers.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = String.Format("+{0}", scToAdd);
                    scNumbers.GetComponent<Animator>().Play("SCNumbers");
                }

                // Cleared after any animated change, positive or negative, so the popup flag
                // applies to only one change.
                _showScNumbers = false;
                
                ScGlowAnimator.SetTrigger("Animate");
                StartCoroutine(UpdateScBySteps(_currentSc, WalletFacade.GetSoftCurrency()));
                _currentSc = WalletFacade.GetSoftCurrency();
            }
            else
            {
                _currentSc = WalletFacade.GetSoftCurrency();
                ScTxt.text = _currentSc.ToString();
            }
        }

        private void OnHardCurrencyChanged()
        {
            int hcToAdd = WalletFacade.GetHardCurrency() - _currentHc;
            if (IsCurrentHud && hcToAdd != 0)
            {
                if (_hcAnimator == null)
                {
                    GameObject hcAnim = AssetsManager.LoadPrefab("Prefabs/Screens/Main/RemoveRewardsAnim");
                    _hcAnimator = Instantiate(hcAnim, HcAnimHolder).GetComponent<Animator>();
                }

                // The name says Sc but holds the gem animation state, chosen by the sign of the
                // difference.
                string isAddingSc = hcToAdd < 0 ? RemoveGem : AddGem;
                _hcAnimator.Play(isAddingSc);
                HcGlowAnimator.SetTrigger("Animate");
                StartCoroutine(UpdateHcBySteps(_currentHc, WalletFacade.GetHardCurrency()));
                _currentHc = WalletFacade.GetHardCurrency();
            }
            else
            {
                _currentHc = WalletFacade.GetHardCurrency();
                HcTxt.text = _currentHc.ToString();
            }
        }

        private IEnumerator UpdateScBySteps(int from, int to)
        {
            PlayCurrencySound(AddCoins, from, to);
            yield return StartCoroutine(UpdateTextBySteps(ScTxt, from, to, CurrencyAnimDuration));
        }

        private IEnumerator UpdateHcBySteps(int from, int to)
        {
            PlayCurrencySound(AddGem, from, to);
            yield return StartCoroutine(UpdateTextBySteps(HcTxt, from, to, CurrencyAnimDuration));
        }

        /// <summary>
        /// Plays only for increases. The clip path is the prefix, the name and a trailing 2, for
        /// example "AudioClips/Fx/addCoins2", at 0.6 volume.
        /// </summary>
        private void PlayCurrencySound(string name, int from, int to)
        {
            if (from >= to)
            {
                return;
            }

            string completeName = string.Format("{0}{1}{2}", "AudioClips/Fx/", name, 2);
            AudioClip clip = Resources.Load<AudioClip>(completeName);
            _currencySoundChannel
                = MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(clip, 0.6f);
        }

        /// <summary>
        /// Time advances before each lerp, and the int cast truncates. For example, counting 100 to
        /// 200 over 1.5 s shows 150 at 0.75 s. The loop ends on the exact target because frame
        /// steps may not land on `duration`.
        /// </summary>
        private static IEnumerator UpdateTextBySteps(TMPro.TMP_Text textMesh, int from, int to, float duration)
        {
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                int value = (int) Mathf.Lerp(from, to, time / duration);
                textMesh.text = value.ToString();
                yield return null;
            }

            textMesh.text = to.ToString();
        }

        private static void StopSoundChannel(SoundChannel soundChannel)
        {
            if (soundChannel != null)
            {
                soundChannel.Stop();
            }
        }

        public void AddSoftReward(int softReward, Action callback)
        {
            ShowSoftCurrencyReward(softReward);
            AddRewards(callback);
        }

        public void AddRewards(Action callback)
        {
            StartCoroutine(DisplayHud(callback));
        }

        /// <summary>
        /// Takes about 3 s in total: a 0.5 s tween forward, a Refresh that triggers the animations,
        /// a TotalTime hold so the XP fill can finish, a 0.5 s reverse, then the optional callback.
        /// </summary>
        private IEnumerator DisplayHud(Action callback)
        {
            TweenRectPosition tweener = Garvotor.Tweening.Tweener.Begin<TweenRectPosition>(gameObject, 0.5f);
            tweener.PlayForward();
            yield return new WaitForSeconds(0.5f);
            Refresh();
            yield return new WaitForSeconds(TotalTime);
            tweener.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            if (callback != null)
            {
                callback();
            }
        }
        
        public void DisableShop()
        {
            AddHcButton.GetComponent<MainHudCurrencyButton>().DisableCurrencyButton();
            AddScButton.GetComponent<MainHudCurrencyButton>().DisableCurrencyButton();
        }
        
        public void DisableAllInteraction()
        {
            DisableShop();
            SettingsButton.GetComponent<MainHudSettingsButton>().DisableSettingsButton();
        }

        /// <summary>
        /// Replaces the comparison baselines, so the next change event animates from these values
        /// instead of the last shown ones.
        /// </summary>
        public void OverrideCurrentCurrency(int currentSc, int currentHc)
        {
            _currentSc = currentSc;
            _currentHc = currentHc;
        }
    }
}
