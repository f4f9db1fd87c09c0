/*
 * Puts a ScrollRect, found through CacheMonobehavior, at configured normalized positions when
 * enabled and again when disabled. On enable it waits one frame first. When
 * IsNeedToWaitPanelShowAnimation is set, it also waits until the next panel-shown signal. Only the
 * axes the ScrollRect has enabled are set.
 */
using System.Collections;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

public class ScrollBarStartAligment : View
{
    private CacheMonobehavior _cacheMonobehavior;

    public CacheMonobehavior CacheMonobehavior
    {
        get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
    }

    [Range(0f, 1f)]
    public float HorizontalNormalizedPosition;
    [Range(0f, 1f)]
    public float VerticalNormalizedPosition = 1;
    public bool IsNeedToWaitPanelShowAnimation;

    [Inject]
    public virtual SignalOnShownPanel jSignalOnShownPanel { get; set; }

    public void OnEnable()
    {
        if (IsNeedToWaitPanelShowAnimation)
        {
            // The listener is added once per enable and fires on the next panel-shown signal,
            // whichever panel sent it.
            jSignalOnShownPanel.AddOnce(delegate(UIPanelView o)
            {
                StartCoroutine(SetScrollValuesByNextFrame());
            });
        }
        else
        {
            StartCoroutine(SetScrollValuesByNextFrame());
        }
    }

    public void OnDisable()
    {
        // Applying the values on disable means the next enable starts from the configured position
        // even before the delayed set.
        SetScrollValues();
    }

    private IEnumerator SetScrollValuesByNextFrame()
    {
        yield return null;
        SetScrollValues();
    }
    
    private void SetScrollValues()
    {
        var scrollRect = CacheMonobehavior.GetCacheComponent<ScrollRect>();
        // Without a ScrollRect, the method does nothing.
        if (scrollRect == null)
            return;

        if (scrollRect.horizontal)
        {
            scrollRect.horizontalNormalizedPosition = HorizontalNormalizedPosition;
        }

        if (scrollRect.vertical)
        {
            scrollRect.verticalNormalizedPosition = VerticalNormalizedPosition;
        }
    }
}
