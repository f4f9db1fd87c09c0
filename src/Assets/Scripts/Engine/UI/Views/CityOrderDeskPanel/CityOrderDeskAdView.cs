/*
 * Runs the order desk's watch-a-video overlay. SetAdPanelView switches between the offer state,
 * where the watch button is shown, and the watched state, where the cancel button, the fade and
 * the extra buttons are shown. Confirming a truck in the popup sends its order by video. Every
 * close goes through HidePanelWithDelay, which plays the hide animation, signals listeners, and
 * after 0.3 s restores the offer state and hides.
 */
using System.Collections;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.LanraRa.UI.Core.Views;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

public class CityOrderDeskAdView : UIPanelView, IPointerDownHandler
{
    [SerializeField]
    private GameObject _watchVideo;
    [SerializeField]
    private GameObject _cancelVideo;
    [SerializeField]
    private GameObject _cityOrderDeskAdFade;
    [SerializeField]
    private Animation _adPanelAnimations;

    /// <summary>
    /// Dispatched at the start of every close, before the delay, so listeners react while the hide
    /// animation is still playing.
    /// </summary>
    public Signal CheckAdAvailability = new Signal();

    #region inject
    [Inject]
    public IPopupManager jPopupManager { get; set; }
    #endregion

    public IEnumerator HidePanelWithDelay()
    {
        // The hide animation plays only when the panel is visible; the reset and Hide below run
        // either way.
        if (Visible)
        {
            _adPanelAnimations.Play("AdHide");
        }
        CheckAdAvailability.Dispatch();
        yield return new WaitForSeconds(0.3f);
        SetAdPanelView(false);
        Hide();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Taps close the panel only in the offer state, where the watch button is active.
        if (_watchVideo.activeSelf)
        {
            StartCoroutine(HidePanelWithDelay());
        }
    }

    public void SetAdPanelView(bool isVideoWatched)
    {
        foreach (var button in _buttonsToEnableDisable)
        {
            button.gameObject.SetActive(isVideoWatched);
        }
        _watchVideo.SetActive(!isVideoWatched);
        _cancelVideo.SetActive(isVideoWatched);
        _cityOrderDeskAdFade.SetActive(isVideoWatched);
    }

    public void OnTruckViewClick(OrderTruckView clickedTruck)
    {
        if (clickedTruck.CurrentModel == null)
        {
            return;
        }

        var settings = new ConfirmPopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("ORDERDESK_POPUP_LABEL_CONFIRM", false),
            Message = Singleton<LocalizationMLS>.Instance.GetText("ORDERDESK_POPUP_MESSAGE_SEND_TRUCK", false),
        };

        jPopupManager.Show(settings, (result) =>
        {
            if (result != PopupResult.Ok)
            {
                return;
            }
            clickedTruck.CurrentModel.SendOrderbyVideo();
            StartCoroutine(HidePanelWithDelay());
        });
    }
}
