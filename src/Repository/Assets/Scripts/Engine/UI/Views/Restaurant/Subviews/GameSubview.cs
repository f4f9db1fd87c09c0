/*
 * Drives the UI for one timed burger round and passes player input to its owner through the public
 * Action fields. OnRestaurantConfigLoaded builds the ingredient containers. StartGame then resets
 * every subview, zeroes both scores and stamps the start time. Each frame, Update measures elapsed
 * time against that stamp, refreshes the countdown and reports progress through
 * OnGameDurationChanged. Once the limit is reached it fires OnGameFinished a single time and
 * switches the background music. Score changes tied to a burger appear after delays with a fly
 * animation, and app pauses move the start stamp so time spent away still counts.
 */
using AllaVex.Engine.UI.UIAnimations;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using Assets.Scripts.Engine.UI.Views.Restaurant.Utils;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using strange.extensions.mediation.impl;
using TMPro;
using UiParticles;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class GameSubview : View
    {
        /// <summary>
        /// Seconds waited before the score sound and fly animation begin; the score text changes
        /// FlyAnimationTime later, three seconds after the call in total.
        /// </summary>
        private const float BeforeFlyAnimationTime = 1f;
        private const float FlyAnimationTime = 2f;
        /// <summary>
        /// Seconds the task panel lags behind the burgers panel when a burger is replaced.
        /// </summary>
        private const float TaskChangeDelay = 1.5999999f;

        [SerializeField] private Sprite _spriteAddingScore;
        [SerializeField] private RectTransform _rectTransformPlayerScore;
        [SerializeField] private TaskSubview _taskSubview;
        [SerializeField] private BurgersSubview _burgersSubview;
        [SerializeField] private IngredientsSubview _ingredientsSubview;
        [SerializeField] private OpponentSubview _opponentSubview;
        [SerializeField] private ResultsAnimationSubview _resultsAnimationSubview;
        [SerializeField] private TextCounterEffect _textPlayerScore;
        [SerializeField] private TextCounterEffect _textOpponentScore;
        [SerializeField] private TextMeshProUGUI _textTime;
        [SerializeField] private GameObject _gameObjectTimer;

        /// <summary>
        /// Each event starts as an empty lambda so it can be invoked without a null check when
        /// nobody has subscribed.
        /// </summary>
        public Action<int, IngredientType> OnWantAddIngredient = (burgerId, ingredientType) => { };
        public Action<float> OnGameDurationChanged = gameDuration => { };
        public Action<Vector3, RectTransform, Sprite, string> OnWantPlayFlyAnimation = (v, r, i, s) => { };
        public Action OnGameFinished = () => { };
        
        [Inject] public ISoundManager jSoundManager { get; set; }

        /// <summary>
        /// Elapsed round time clamped between zero and the round length, then truncated; started at
        /// 10, now 25.7, length 60 gives 15.
        /// </summary>
        public long TimeSinceGameStarted => (long) Mathf.Clamp(Time.time - _timeStarted, 0, _maxGameDuration);
        
        /// <summary>
        /// Realtime stamp taken when the app pauses; zero means no pause has been recorded.
        /// </summary>
        private float _realtimeSinceStartupWhenPause;
        private float _maxGameDuration;
        private bool _isGamePlaying;
        private bool _isGameFinished;
        private float _timeStarted;
        private bool _isTimerBlinkingNow;
        /// <summary>
        /// Last whole second shown on the timer; UpdateTimeView redraws only when this changes, and
        /// the blink coroutine stops once it reaches zero.
        /// </summary>
        private int _lastRemainingSeconds;

        public void OnRestaurantConfigLoaded(RestaurantConfig restaurantConfig)
        {
            _ingredientsSubview.Init(restaurantConfig);
        }

        /// <summary>
        /// Subviews are reset before the clock starts, and _lastRemainingSeconds is set to 0 so
        /// that the first UpdateTimeView call with a length of one second or more differs and
        /// writes the text.
        /// </summary>
        public void StartGame(float maxGameDuration, List<BurgerData> _burgerDatas, BurgerData opponentBurgerData)
        {
            _maxGameDuration = maxGameDuration;

            _gameObjectTimer.SetActive(true);
            // Restores white at once, clearing any blink color left from an earlier round.
            _textTime.CrossFadeColor(Color.white, 0, true, true);
            _isTimerBlinkingNow = false;
            _lastRemainingSeconds = 0;
            
            _ingredientsSubview.ResetView();
            _resultsAnimationSubview.ResetView();
            _opponentSubview.ResetViewWith(opponentBurgerData);
            _taskSubview.ResetViewWith(_burgerDatas, true);
            _burgersSubview.ResetViewWith(_burgerDatas, false);

            UpdatePlayerScoreView(0f, 0);
            UpdateOpponentScoreView(0);
            UpdateTimeView(_maxGameDuration);
            _timeStarted = Time.time;
            _isGamePlaying = true;
            _isGameFinished = false;
        }

        public void ChangeBurgerWith(int burgerId, BurgerData burgerData)
        {
            // The burgers panel swaps immediately and the task panel follows after
            // TaskChangeDelay.
            _burgersSubview.ChangeBurgerWith(burgerId, burgerData, false);
            AnimationUtils.ProcessAfterDelay(this, TaskChangeDelay,
                () => { _taskSubview.ChangeBurgerWith(burgerId, burgerData, true); });
        }

        public void UpdateReadinessViewFor(int burgerId)
        {
            _burgersSubview.UpdateReadinessViewFor(burgerId);
        }

        protected string ScorePointsSound => "points_scored_04";
        
        /// <summary>
        /// A burgerId of 0 sets the text at once; any other id delays the change so the reward
        /// effect can play from that burger's position.
        /// </summary>
        public void UpdatePlayerScoreView(float score, int deltaScore, int burgerId = 0)
        {
            if (burgerId != 0)
            {
                // Position is read now, before the delay, so the animation starts where the burger
                // was when the score was earned.
                var startPosition = _burgersSubview.GetWorldPositionFor(burgerId);
                AnimationUtils.ProcessAfterDelay(this, BeforeFlyAnimationTime, () =>
                {
                    var audioClip = jSoundManager.LoadSfx(ScorePointsSound);
                    if (audioClip != null)
                    {
                        jSoundManager.PlaySfx(audioClip);
                    }
                    // Asks the owner to fly the score sprite from the burger to the player score,
                    // labelled with the delta, such as "+5" for a delta of 5.
                    OnWantPlayFlyAnimation(startPosition, _rectTransformPlayerScore, _spriteAddingScore, "+" + deltaScore);
                    AnimationUtils.ProcessAfterDelay(this, FlyAnimationTime,
                        () => { _textPlayerScore.text = (int) score; });
                });
            }
            else
            {
                _textPlayerScore.text = (int) score;
            }
        }

        public void ChangeOpponentBurger(BurgerData opponentBurgerData)
        {
            _opponentSubview.ChangeCurrentBurger(opponentBurgerData);
        }

        public void UpdateOpponentReadinessView()
        {
            _opponentSubview.UpdateReadinessView();
        }

        public void UpdateOpponentScoreView(float score)
        {
            _textOpponentScore.text = (int) score;
        }

        public void ShowResultAnimation(bool isWin, Action onFinished)
        {
            _resultsAnimationSubview.PlayAnimation(isWin, onFinished);
        }
        
        /// <summary>
        /// Unity calls this with true on pause and false on resume. On resume the start stamp moves
        /// back by the real time spent paused, so that time counts against the round: after a 20
        /// second pause, a start of 100 becomes 80 and elapsed time grows by 20.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                _realtimeSinceStartupWhenPause = TimeOptimizator.RealtimeSinceStartup;
            }
            else if (_realtimeSinceStartupWhenPause > 0)
            {
                var realtimeSinceStartupOnPause = TimeOptimizator.RealtimeSinceStartup;
                var timeOffset = realtimeSinceStartupOnPause - _realtimeSinceStartupWhenPause;
                _timeStarted -= timeOffset;
            }
        }

        protected override void Awake()
        {
            // Ingredient drop requests are forwarded upward, and pointer entries on burgers go
            // through the playing check in OnBurgerPointerEntered.
            _ingredientsSubview.OnWantAddIngredient = (burgerId, ingredientType) =>
                OnWantAddIngredient.Invoke(burgerId, ingredientType);
            _burgersSubview.OnBurgerPointerEntered = OnBurgerPointerEntered;
        }

        protected void Update()
        {
            if (_isGamePlaying)
            {
                // Clamping keeps the reported duration between zero and the limit, even on frames
                // past the end.
                var gameCurrentDuration = Mathf.Clamp(Time.time - _timeStarted, 0, _maxGameDuration);
                UpdateTimeView(_maxGameDuration - gameCurrentDuration);
                OnGameDurationChanged(gameCurrentDuration);
                // Play stops on the first frame that elapsed time reaches the limit, so the finish
                // branch runs on the next frame.
                _isGamePlaying = gameCurrentDuration < _maxGameDuration;
            }
            else
            {
                if (!_isGameFinished)
                {
                    // Setting the flag first makes the finish handling run once per round;
                    // StartGame clears it again.
                    _isGameFinished = true;
                    OnGameFinished();
                    
                    // set city music
                    var audioClip = jSoundManager.LoadMusic("CityMusic");
                    if (audioClip != null)
                    {
                        // Overwrites the first track of the first playlist before restarting
                        // playback.
                        jSoundManager.BackgroundMusicPlaylists[0].Playlist[0] = audioClip;
                        jSoundManager.StartPlayBackgroundMusic();
                    }
                }
            }
        }

        private void OnBurgerPointerEntered(BurgerSlot burgerSlot)
        {
            // Drops are ignored once the round is no longer playing.
            if (_isGamePlaying)
            {
                _ingredientsSubview.HandleOnBurgerPointerEntered(burgerSlot);
            }
        }

        /// <summary>
        /// Seconds are truncated, so 59.9 shows as 59; text and blink state change only when the
        /// whole second changes.
        /// </summary>
        private void UpdateTimeView(float remainingSeconds)
        {
            var intRemainingSeconds = (int) remainingSeconds;
            if (intRemainingSeconds != _lastRemainingSeconds)
            {
                _textTime.text = UiUtilities.GetFormattedTimeFromSeconds(_lastRemainingSeconds = intRemainingSeconds);

                // At ten seconds or fewer the blink coroutine starts once, and the flag stops
                // later seconds from starting another.
                if (intRemainingSeconds <= 10 && !_isTimerBlinkingNow)
                {
                    StartCoroutine(RemainingTimeBlinkCoroutine());
                    _isTimerBlinkingNow = true;
                }

                // At zero the timer object is hidden and the blink flag cleared.
                if (intRemainingSeconds <= 0 && _isTimerBlinkingNow)
                {
                    _gameObjectTimer.SetActive(false);
                    _isTimerBlinkingNow = false;
                }
            }
        }

        /// <summary>
        /// While the shown second is above zero, repeats a highlight from white to
        /// RestaurantConst.ColorRemaining, passing 1, and waits for each pass to finish.
        /// </summary>
        private IEnumerator RemainingTimeBlinkCoroutine()
        {
            while (_lastRemainingSeconds > 0)
                yield return AnimationUtils.Highlight(this, _textTime, 1, Color.white, RestaurantConst.ColorRemaining);
        }
    }
}
