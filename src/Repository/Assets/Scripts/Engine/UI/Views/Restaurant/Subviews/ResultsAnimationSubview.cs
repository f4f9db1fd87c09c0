/*
 * Shows the end-of-round result: rays in every case, the win banner with particles for a win, and
 * the try-again banner otherwise. ResetView hides all four objects before a round.
 */
using System;
using Assets.Scripts.Engine.UI.Views.Restaurant.Utils;
using UiParticles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class ResultsAnimationSubview : MonoBehaviour
    {
        [SerializeField] private GameObject _gameObjectRays;
        [SerializeField] private GameObject _gameObjectWin;
        [SerializeField] private GameObject _gameObjectTryAgain;
        [SerializeField] private GameObject _gameObjectParticles;
        [SerializeField] private UiParticles.UiParticles _uiParticles;

        public void ResetView()
        {
            _gameObjectRays.SetActive(false);
            _gameObjectWin.SetActive(false);
            _gameObjectTryAgain.SetActive(false);
            _gameObjectParticles.SetActive(false);
        }

        public void PlayAnimation(bool isWin, Action onFinished)
        {
            _gameObjectRays.SetActive(true);
            _gameObjectWin.SetActive(isWin);
            _gameObjectTryAgain.SetActive(!isWin);
            _gameObjectParticles.SetActive(isWin);
            if (isWin)
            {
                _uiParticles.ParticleSystem.Play();
            }
            // onFinished runs 1.8 seconds after the call for either outcome, without waiting on
            // the particles.
            AnimationUtils.ProcessAfterDelay(this, 1.8f, onFinished);
        }
    }
}
