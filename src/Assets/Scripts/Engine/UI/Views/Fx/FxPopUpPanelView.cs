
/*
 * Plays a timed celebratory popup made of message text, scale and rotation effects and a star
 * particle burst, then hides itself. Quest completions, sent sector orders, unlocked achievements
 * and StartFxPopUpAnimationSignal all route through OnStartFxPopUpAnimationSignal, which asks the
 * UI manager to show this panel with an FxPopupData. Initialize unpacks that data into the public
 * properties and Show reads them, so Initialize must run before Show for a new message and timeout
 * to take effect. Show starts one coroutine for the opening effects and one that reverses them
 * near the end. Showing the preloader stops the effects and hides the panel at once.
 */
using AllaVex.Engine.UI.UIAnimations;

using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.Quests;

using TMPro;

using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;

using System;
using System.Collections;

using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

using AllaVex.Engine.UI;

using UnityEngine;

public class FxPopUpPanelView : UIPanelView
{

    //**********************************************
    //----------------------------------------------
    //PRIVATE FIELDS

    private struct FxPopupData
    {
        /// <summary>
        /// Initialize casts its parameters straight back to this struct, so any other argument type
        /// fails the cast.
        /// </summary>
        public string PopUpMessage;
        public float AnimationTime;
        public FxPanelType FxType;

        public FxPopupData(string popUpMessage, float animationTime, FxPanelType fxType)
        {
            PopUpMessage = popUpMessage;
            AnimationTime = animationTime;
            FxType = fxType;
        }
    }

    [SerializeField]
    private UiParticles.UiParticles _starsUiParticles;

    [SerializeField]
    private GameObjectRotateEffect _godRaysGameObjectRotateEffect;

    [SerializeField]
    private GameObjectScaleEffect _godRaysScaleEffect;

    [SerializeField]
    private GameObjectScaleEffect _backgroundScaleEffect;

    [SerializeField]
    private GameObjectScaleEffect _popUpTextScaleEffect;

    [SerializeField]
    private FadeInOutScale _popUpTextFadeInOutScale;

    [SerializeField]
    private TextMeshProUGUI _popUpOutlineText;

    [SerializeField]
    private TextMeshProUGUI _popUpMessageText;

    /// <summary>
    /// Duration used for the quest, order desk and achievement popups.
    /// </summary>
    private float _defaultAnimationTime = 2f;

    //**********************************************
    //----------------------------------------------
    //INJECTIONS

    [Inject]
    public StartFxPopUpAnimationSignal jStartFxPopUpAnimationSignal { get; set; }

    [Inject]
    public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }

    [Inject]
    public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }

    [Inject]
    public SignalOnUserAchievementUnlocked jSignalOnUserAchievementUnlocked { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public IUIManager jUIManager { set; get; }

    [Inject]
    public ShowPreloaderSignal jShowPreloaderSignal { get; set; }

    public string PopupMessage { get; private set; }

    public float PopupTimeout { get; private set; }

    public FxPanelType FxType { get; private set; }

    //**********************************************
    //----------------------------------------------
    //LIFE CYCLE

    [PostConstruct]
    public void PostConstruct()
    {
        jStartFxPopUpAnimationSignal.AddListener(OnStartFxPopUpAnimationSignal);
        // Showing the preloader cuts off any popup in progress.
        jShowPreloaderSignal.AddListener((i, type) => {StopCurrentAnimations();});

        jSignalOnQuestAchive.AddListener((quest) =>
        {
            OnStartFxPopUpAnimationSignal(Singleton<LocalizationMLS>.Instance.GetText("FXPOPUP_MSG_QUEST_FINISHED"), _defaultAnimationTime, FxPanelType.Quest);
        });

        jSignalOnSectorsOrderSended.AddListener((slot, guid) =>
        {
            OnStartFxPopUpAnimationSignal(Singleton<LocalizationMLS>.Instance.GetText("FXPOPUP_MSG_ORDERDESK_FINISHED"), _defaultAnimationTime, FxPanelType.OrderDesk);
        });

        jSignalOnUserAchievementUnlocked.AddListener((achievement)=> 
        {
            OnStartFxPopUpAnimationSignal(Singleton<LocalizationMLS>.Instance.GetText("FXPOPUP_MSG_ACHIEVEMENT_EARNED"), _defaultAnimationTime, FxPanelType.Achievement);
        });

    }

    /// <summary>
    /// Every popup source ends here, and the panel is shown through the UI manager rather than
    /// directly.
    /// </summary>
    private void OnStartFxPopUpAnimationSignal(string popUpMessage, float animationTime, FxPanelType fxType)
    {
        jUIManager.ShowPanel<FxPopUpPanelView>(new FxPopupData(popUpMessage, animationTime, fxType));
    }

    //**********************************************
    //----------------------------------------------
    //PUBLIC API

    public override void Initialize(object parameters)
    {
        FxPopupData fxPopupData = (FxPopupData)parameters;
        PopupMessage = fxPopupData.PopUpMessage;
        PopupTimeout = fxPopupData.AnimationTime;
        FxType = fxPopupData.FxType;
    }

    public override void Show()
	{
        base.Show();
        // Both coroutines start together: StartAnimation opens the effects while DisableAnimation
        // times the close from the same moment.
        StartCoroutine(StartAnimation(PopupMessage));
        StartCoroutine(DisableAnimation(PopupTimeout));
    }

    //**********************************************
    //----------------------------------------------
    //PRIVATE API

    private IEnumerator StartAnimation(string message)
    {
        _popUpMessageText.text = message;
        _popUpOutlineText.text = message;
        // Fading stays off while the message is shown, and DisableAnimation turns it on for the
        // closing phase.
        _popUpTextFadeInOutScale.enabled = false;

        _backgroundScaleEffect.Play();
        _popUpTextScaleEffect.Play();
        _godRaysScaleEffect.Play();
        _godRaysGameObjectRotateEffect.Play();

        // Stars start 0.3 s after the scale and rotation effects.
        yield return new WaitForSeconds(0.3f);
        _starsUiParticles.ParticleSystem.Play();
    }

    private IEnumerator DisableAnimation(float time)
    {
        // Splits the timeout 90/10: with the 2 s default, that is 1.8 s of display and then 0.2 s
        // of closing effects before Hide.
        float preEndTime = time - (time * 0.1f);
        float endTime = time * 0.1f;

        yield return new WaitForSeconds(preEndTime);

        _backgroundScaleEffect.PlayReverse();
        _godRaysScaleEffect.PlayReverse();
        _popUpTextFadeInOutScale.enabled = true;

        yield return new WaitForSeconds(endTime);

        // Rotation and particles run until the very end, after the scale effects have reversed.
        _godRaysGameObjectRotateEffect.Stop();
        _starsUiParticles.ParticleSystem.Stop();

        Hide();
    }

    /// <summary>
    /// Same stop as the end of DisableAnimation, but without waiting or reversing the scale
    /// effects.
    /// </summary>
    private void StopCurrentAnimations()
    {
        _godRaysGameObjectRotateEffect.Stop();
        _starsUiParticles.ParticleSystem.Stop();
        Hide();
    }

    /// <summary>
    /// Two FxPopUpPanelView instances with the same PanelType count as equal, as does anything the
    /// base Equals accepts.
    /// </summary>
    public override bool Equals(object other)
    {
        if (other is FxPopUpPanelView)
        {
            return base.Equals(other) || this.PanelType == ((FxPopUpPanelView)other).PanelType;
        }

        return base.Equals(other);
    }

    public override int GetHashCode()
    {
        // Mixes the base hash with PanelType by XOR.
        return base.GetHashCode() ^ (int)this.PanelType;
    }
}
