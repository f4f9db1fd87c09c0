/*
 * Steps through a list of slide textures loaded from Resources and shows an optional character
 * line for each step. Show resets to the first slide. Each Next click either loads the following
 * slide or, on the last one, dispatches SignalOnFinished. The texture is held in a static field,
 * and the previously loaded slide is unloaded before each new load.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    using System;
    using System.Collections.Generic;
    using Assets.LanraRa.UI.Core.Views;
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
    using strange.extensions.signal.impl;
    using UnityEngine;
    using UnityEngine.UI;

    public class HowToPanelAdvanced : UIPanelView
    {


        [Inject]
        public IDebug jDebug { get; set; }


        public Button NextButton
        {
            get { return _nextButton; }
        }
        
        [SerializeField]
        private List<string> _slidesNames;

        [SerializeField]
        private List<StepReplic> _stepReplics;

        [Serializable]
        public struct StepReplic
        {
            public string LocalizationId;

            public ReplicCharacter ReplicCharacter;

            public ReplicPosition ReplicPosition;

            public CharacterExpression CharacterExpression;

        }

        [SerializeField]
        private RawImage _targetImage;

        [SerializeField]
        private Button _nextButton;

        private int _currentSlideIndex;

        private ReplicsController _replicsController;

        public Signal SignalOnFinished = new Signal();

        /// <summary>
        /// Static, so every instance of this panel shares it.
        /// </summary>
        private static Texture _loadedTexture;

        public override void Show()
        {
            base.Show();
            _replicsController = UIManager.GetPanel<ReplicsController>();
            // Set to -1 because SwitchImage increments before it loads, so the first slide shown
            // is index 0.
            _currentSlideIndex = -1;
            SwitchImage();
        }

        private void SwitchImage()
        {
            _currentSlideIndex ++;
            _targetImage.texture = null;
            // Releases the previous slide's texture before the next one loads, so one slide
            // texture stays loaded at a time.
            Resources.UnloadAsset(_loadedTexture);
            _loadedTexture = null;
            _loadedTexture = Resources.Load(_slidesNames[_currentSlideIndex]) as Texture;
            _targetImage.texture = _loadedTexture;
            ShowOhHideReplicIfNeed();
        }

        private void ShowOhHideReplicIfNeed()
        {
            if (_stepReplics != null && _stepReplics.Count > _currentSlideIndex)
            {
                var replic = _stepReplics[_currentSlideIndex];
               _replicsController.SaySomeText(replic.ReplicCharacter, 
                   Singleton<LocalizationMLS>.Instance.GetText(replic.LocalizationId),
                   replic.ReplicPosition, replic.CharacterExpression);
            }
            else
            {
                _replicsController.HideReplic();
            }
        }

        public void OnNextButtonClick()
        {
            // With 3 slides the index runs 0, 1, 2; a click at index 2 dispatches SignalOnFinished
            // instead of advancing.
            if (_currentSlideIndex < _slidesNames.Count-1)
            {
                SwitchImage();
            }
            else
            {
                SignalOnFinished.Dispatch();
            }
        }
    }
}
