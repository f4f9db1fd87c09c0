using System.Collections;
using Assets.LanraRa.UI.Core.Views;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The "complete an order for a video" sub-panel of a sector's order desk: first it offers to watch the video;
/// once watched, the player picks the order box to complete (the order desk panel is told the ad was watched).
/// A tap beside it while it only offers the video closes it.
/// </summary>
public class OrderDeskAdView : UIPanelView, IPointerDownHandler
{
    [SerializeField]
    private GameObject _watchVideo;
    [SerializeField]
    private GameObject _cancelVideo;
    [SerializeField]
    private GameObject _orderDeskAdFade;
    [SerializeField]
    private Animation _adPanelAnimations;
    [SerializeField]
    private OrderDeskPanelView _orderDeskPanelView;

    /// <summary>Dispatched when the sub-panel closes: the order desk panel checks again whether a video is available.</summary>
    public Signal CheckAdAvailability = new Signal();

    public IEnumerator HidePanelWithDelay()
    {
        if (Visible && _adPanelAnimations != null)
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
        _orderDeskAdFade.SetActive(isVideoWatched);

        if (_orderDeskPanelView != null)
        {
            _orderDeskPanelView.IsAdWatched = isVideoWatched;
        }
    }
}
