/*
 * Shows a finished restaurant round from one GoResults call. The win is decided there by comparing
 * the two scores, and that result picks which panel and button appear and whether a collect tap
 * does anything. A collect runs OnWantCollectReward and then OnWantReplay, at most once per
 * GoResults. A replay tap is passed on every time.
 */
using System;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    /// <summary>
    /// The end of a restaurant game: both players with their scores, and either the won reward with the collect button
    /// (<see cref="OnWantCollectReward"/>, then back to the choice of mode) or, lost, the replay button
    /// (<see cref="OnWantReplay"/>).
    /// </summary>
    public class ResultsSubview : MonoBehaviour
    {
        public Action OnWantReplay = () => { };
        public Action OnWantCollectReward = () => { };

        [SerializeField] private TextMeshProUGUI _textPlayerName;
        [SerializeField] private TextMeshProUGUI _textPlayerScore;
        [SerializeField] private RawImage _imagePlayerAvatar;

        [SerializeField] private TextMeshProUGUI _textOpponentName;
        [SerializeField] private TextMeshProUGUI _textOpponentScore;
        [SerializeField] private RawImage _imageOpponentAvatar;

        [SerializeField] private TextMeshProUGUI _textReward;
        [SerializeField] private GameObject _gameObjectWin;
        [SerializeField] private GameObject _gameObjectLose;
        [SerializeField] private Button _buttonCollect;
        [SerializeField] private Button _buttonReplay;

        private bool _isWin;
        private bool _isRewardCollected;

        public void GoResults(int reward, float playerScore, float opponentScore, PlayerViewData playerViewData, PlayerViewData opponentViewData)
        {
            // The comparison is strict, so a tie counts as a loss: 120 against 120 shows reward
            // "0", the lose panel and the replay button.
            _isWin = playerScore > opponentScore;
            _isRewardCollected = false;

            SetPlayer(playerViewData, _textPlayerName, _imagePlayerAvatar);
            SetPlayer(opponentViewData, _textOpponentName, _imageOpponentAvatar);
            // The cast truncates toward zero, so a score of 99.9 shows as "99".
            SetText(_textPlayerScore, ((int) playerScore).ToString());
            SetText(_textOpponentScore, ((int) opponentScore).ToString());
            // A loss shows 0 whatever reward was passed.
            SetText(_textReward, _isWin ? reward.ToString() : "0");

            SetActive(_gameObjectWin, _isWin);
            SetActive(_gameObjectLose, !_isWin);

            if (_buttonCollect != null)
            {
                _buttonCollect.gameObject.SetActive(_isWin);
                // Made interactable again because an earlier collect left the button disabled.
                _buttonCollect.interactable = true;
            }

            if (_buttonReplay != null)
            {
                _buttonReplay.gameObject.SetActive(!_isWin);
            }
        }

        public void OnCollectRewardClick()
        {
            // The method is public, so it guards itself: there is no collect on a loss and no
            // second collect for the same results.
            if (!_isWin || _isRewardCollected)
            {
                return;
            }

            _isRewardCollected = true;
            if (_buttonCollect != null)
            {
                _buttonCollect.interactable = false;
            }

            // The reward callback runs before the replay callback, so the reward is taken before
            // the screen moves on to the choice of mode.
            OnWantCollectReward();
            OnWantReplay();
        }

        /// <summary>
        /// There is no guard here, so each tap invokes OnWantReplay again.
        /// </summary>
        public void OnReplayClick()
        {
            OnWantReplay();
        }

        /// <summary>
        /// Null data leaves the previous name and avatar in place. This screen shows no level or
        /// colour.
        /// </summary>
        private static void SetPlayer(PlayerViewData data, TextMeshProUGUI name, RawImage avatar)
        {
            if (data == null)
            {
                return;
            }

            SetText(name, data.Name);

            if (avatar != null)
            {
                avatar.texture = data.PlayerAvatar;
                avatar.gameObject.SetActive(data.PlayerAvatar != null);
            }
        }

        /// <summary>
        /// These helpers skip serialized fields left unassigned instead of throwing.
        /// </summary>
        private static void SetText(TextMeshProUGUI text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }

        private static void SetActive(GameObject gameObject, bool isActive)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(isActive);
            }
        }
    }
}
