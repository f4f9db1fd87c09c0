/*
 * Slide-show panel that loads each slide texture from Resources by name into a single RawImage.
 * Show resets the index to -1 and then advances once, which lands on slide 0. The next button
 * advances only while a later slide exists, but it dispatches SignalOnNextButtonClick on every
 * click, including clicks on the last slide.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HowToPanelAdvanced : UIPanelView
{
    [SerializeField] private List<string> _slidesNames;
    [SerializeField] private RawImage _targetImage;
    [SerializeField] private Button _nextButton;

    public Button NextButton
    {
        get { return _nextButton; }
    }

    public Signal SignalOnNextButtonClick = new Signal();

    [Inject]
    public IDebug jDebug { get; set; }

    /// <summary>
    /// Static, so all instances share one loaded slide, and any instance switching slides unloads
    /// it.
    /// </summary>
    private static Texture _loadedTexture;
    private int _currentSlideIndex;

    public override void Show()
    {
        base.Show();
        _currentSlideIndex = -1;
        SwitchImage();
    }

    private void SwitchImage()
    {
        _currentSlideIndex++;
        if (_currentSlideIndex > _slidesNames.Count - 1)
        {

            jDebug.Log("Sorry, but slides is end for you, and we didn't know how that happened. More slides will be added in new versions of My Nano World!!!", false);
        }
        // The image lets go of the old texture before it is unloaded; then the next slide is
        // loaded and assigned.
        _targetImage.texture = null;
        Resources.UnloadAsset(_loadedTexture);
        _loadedTexture = null;
        _loadedTexture = Resources.Load(_slidesNames[_currentSlideIndex]) as Texture;
        _targetImage.texture = _loadedTexture;
    }

    public void OnNextButtonClick()
    {
        if (_currentSlideIndex < _slidesNames.Count - 1)
        {
            SwitchImage();
        }
        SignalOnNextButtonClick.Dispatch();
    }
}
