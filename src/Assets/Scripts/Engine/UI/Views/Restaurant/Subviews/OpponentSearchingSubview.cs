/*
 * Runs the versus screen through two calls. ResetView enters the searching state and UpdateView
 * switches to the found opponent. Two flags carry the round's state across those calls, the start
 * tap and the object's disabling, and decide whether the owner's start or bet-return callback may
 * fire. The owner supplies both behaviours through the Action fields.
 */
using System;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    /// <summary>
    /// The restaurant's "versus" screen: the player (with the bet) while an opponent is searched for, then the opponent
    /// (with the reward) and the start button (<see cref="OnWantStartGame"/>). The bet is taken once the opponent is
    /// found; if the screen closes after that without the game being started, the bet goes back
    /// (<see cref="OnWantReturnBet"/>).
    /// </summary>
    public class OpponentSearchingSubview : MonoBehaviour
    {
        /// <summary>
        /// Both callbacks default to empty lambdas, so the view can invoke them without null checks
        /// when no owner has assigned them.
        /// </summary>
        public Action OnWantStartGame = () => { };
        public Action OnWantReturnBet = () => { };

        [SerializeField] private TextMeshProUGUI _textPlayerName;
        [SerializeField] private TextMeshProUGUI _textPlayerLevel;
        [SerializeField] private RawImage _imagePlayerAvatar;
        [SerializeField] private Image _imagePlayerColor;

        [SerializeField] private TextMeshProUGUI _textOpponentName;
        [SerializeField] private TextMeshProUGUI _textOpponentLevel;
        [SerializeField] private RawImage _imageOpponentAvatar;
        [SerializeField] private Image _imageOpponentColor;

        [SerializeField] private TextMeshProUGUI _textBet;
        [SerializeField] private TextMeshProUGUI _textReward;

        [SerializeField] private GameObject _gameObjectSearching;
        [SerializeField] private GameObject _gameObjectOpponent;
        [SerializeField] private Button _buttonStart;

        /// <summary>
        /// _isOpponentFound is true from UpdateView until a start or a bet return. _isGameStarted
        /// blocks a second start and the bet return.
        /// </summary>
        private bool _isOpponentFound;
        private bool _isGameStarted;

        /// <summary>
        /// Must run before UpdateView for each new round: it clears both flags, so a start from an
        /// earlier round cannot suppress this round's bet return. The reward is blanked until an
        /// opponent brings one.
        /// </summary>
        public void ResetView(int restaurantModeBet, PlayerViewData playerViewData)
        {
            _isOpponentFound = false;
            _isGameStarted = false;

            SetPlayer(playerViewData, _textPlayerName, _textPlayerLevel, _imagePlayerAvatar, _imagePlayerColor);
            SetText(_textBet, restaurantModeBet.ToString());
            SetText(_textReward, string.Empty);

            SetActive(_gameObjectSearching, true);
            SetActive(_gameObjectOpponent, false);

            if (_buttonStart != null)
            {
                _buttonStart.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Arms the bet return in OnDisable. This method does not clear _isGameStarted, so it
        /// relies on ResetView having run first.
        /// </summary>
        public void UpdateView(PlayerViewData opponentViewData, int restaurantModeReward)
        {
            _isOpponentFound = true;

            SetPlayer(opponentViewData, _textOpponentName, _textOpponentLevel, _imageOpponentAvatar, _imageOpponentColor);
            SetText(_textReward, restaurantModeReward.ToString());

            SetActive(_gameObjectSearching, false);
            SetActive(_gameObjectOpponent, true);

            if (_buttonStart != null)
            {
                _buttonStart.gameObject.SetActive(true);
                // Made interactable again because OnStartClick leaves the button disabled after a
                // start.
                _buttonStart.interactable = true;
            }
        }

        public void OnStartClick()
        {
            // Ignores taps before an opponent is found and repeated taps after a start.
            if (!_isOpponentFound || _isGameStarted)
            {
                return;
            }

            // The flag is set before the callback, so if starting the game disables this object,
            // OnDisable sees the game as started and does not return the bet.
            _isGameStarted = true;
            if (_buttonStart != null)
            {
                _buttonStart.interactable = false;
            }

            OnWantStartGame();
        }

        /// <summary>
        /// Unity calls this when the object or a parent deactivates. Clearing _isOpponentFound
        /// returns the bet at most once. For example, after an opponent is found the player closes
        /// the screen and one OnWantReturnBet fires; reopening and closing it again without
        /// UpdateView fires none.
        /// </summary>
        private void OnDisable()
        {
            if (_isOpponentFound && !_isGameStarted)
            {
                _isOpponentFound = false;
                OnWantReturnBet();
            }
        }

        /// <summary>
        /// Null data leaves the fields showing whatever they showed before. The avatar object is
        /// hidden when there is no texture rather than showing an empty image.
        /// </summary>
        private static void SetPlayer(PlayerViewData data, TextMeshProUGUI name, TextMeshProUGUI level, RawImage avatar, Image color)
        {
            if (data == null)
            {
                return;
            }

            SetText(name, data.Name);
            SetText(level, data.ViewedLevel);

            if (avatar != null)
            {
                avatar.texture = data.PlayerAvatar;
                avatar.gameObject.SetActive(data.PlayerAvatar != null);
            }

            if (color != null)
            {
                color.color = data.PlayerColor;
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
