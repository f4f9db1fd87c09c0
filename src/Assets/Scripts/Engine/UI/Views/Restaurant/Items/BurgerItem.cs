/*
 * Draws a burger as a stack of ingredient images built from a BurgerData. The data's ingredient
 * ids are looked up in the inspector list to get each layer's sprite and height. BurgerPart
 * objects come from a pool that only grows. ResetViewWith hides every pooled part and restacks the
 * ones needed; UpdateViewAsAllReady or UpdateReadinessView then reveals them. ChangeViewWith
 * chains hides, a check mark and particles, and the reset through delayed callbacks.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.UI.Views.Restaurant.Utils;
using UnityEngine;
using UnityEngine.UI;
using UiParticles;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Items
{
    public class BurgerItem : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Local y of the lowest layer; each next layer is stacked above by the previous layer's
        /// Height.
        /// </summary>
        private const int StartY = 26;

        #endregion

        #region Inspector

        [SerializeField] private BurgerPart _burgerPartPrefab;
        [SerializeField] private Transform _burgerPartsContainer;

        /// <summary>
        /// Maps each ingredient type to a sprite and stack height; every ingredient id used by
        /// burger data needs a matching entry here.
        /// </summary>
        [SerializeField] private List<MetaBurgerPart> _metaBurgerParts;

        [SerializeField] private Image _imageBottom;

        [SerializeField] private Transform _transformCheck;
        [SerializeField] private Transform _transformParticles;

        [SerializeField] private GameObject _gameObjectCheck;
        [SerializeField] private GameObject _gameObjectParticles;
        [SerializeField] private UiParticles.UiParticles _uiParticles;

        #endregion

        #region MemberVariables

        /// <summary>
        /// Pooled parts, indexed like the burger's ingredient list; parts beyond the current count
        /// stay inactive after ResetView.
        /// </summary>
        private readonly List<BurgerPart> _burgerParts = new List<BurgerPart>();

        private BurgerData _burgerData;

        /// <summary>
        /// Top of the stack after ResetBurgerParts, used to place the check mark and particles
        /// relative to the burger.
        /// </summary>
        private int _height;

        #endregion

        /// <summary>
        /// ResetView must come first: it deactivates every pooled part, and ResetBurgerParts then
        /// repositions only as many as the new burger needs. The parts stay hidden until a
        /// readiness update activates them.
        /// </summary>
        public void ResetViewWith(BurgerData burgerData)
        {
            _burgerData = burgerData;
            ResetView();
            ResetBurgerParts();
        }

        [System.Serializable]
        public class MetaBurgerPart
        {
            [SerializeField] private IngredientType _ingredientType;
            [SerializeField] private Sprite _sprite;
            [SerializeField] private int _height;

            public IngredientType IngredientType { get { return _ingredientType; } }
            public Sprite Sprite { get { return _sprite; } }
            public int Height { get { return _height; } }
        }

        public void ChangeViewWith(BurgerData burgerData, bool isTask, bool isUserBurger)
        {
            ChangeViewWithImpl(burgerData, isTask, isUserBurger);
        }

        public bool CanAdd(IngredientType ingredientType)
        {
            return _burgerData.CanIncrementReadyBy(ingredientType);
        }

        public void UpdateViewAsAllReady()
        {
            UpdateViewAsAllReadyImpl();
        }

        public void UpdateReadinessView()
        {
            UpdateReadinessViewImpl();
        }

        public void HighlightNeed()
        {
            HighlightNeedImpl();
        }

        /// <summary>
        /// Fades the bottom image and all pooled parts over 0.3 seconds; the delayed resets in
        /// ChangeViewWithImpl wait the same 0.3 seconds.
        /// </summary>
        public void Hide()
        {
            _imageBottom.CrossFadeAlpha(0, 0.3f, true);
            _burgerParts.ForEach(i => i.Hide());
        }

        /// <summary>
        /// IsBurgerReady and BurgerId read the burger data, so they need this to be true first.
        /// </summary>
        public bool IsInited
        {
            get { return _burgerData != null; }
        }

        public bool IsBurgerReady
        {
            get { return _burgerData.IsBurgerReady; }
        }

        public int BurgerId
        {
            get { return _burgerData.Id; }
        }

        #region Private methods

        private void ResetView()
        {
            _gameObjectCheck.SetActive(false);
            _gameObjectParticles.SetActive(false);

            _imageBottom.canvasRenderer.SetAlpha(0);
            _imageBottom.CrossFadeAlpha(1, 0.3f, true);

            _burgerParts.ForEach(i => i.GameObject.SetActive(false));
        }

        /// <summary>
        /// Example: heights of 10 and 20 place parts at y 26 and 36 and leave _height at 56.
        /// </summary>
        private void ResetBurgerParts()
        {
            _height = StartY;

            for (var i = 0; i < _burgerData.IngredientTypes.Count; i++)
            {
                // Creates a part only when the pool is shorter than the ingredient list.
                if (_burgerParts.Count <= i)
                {
                    var newPart = Instantiate(_burgerPartPrefab);
                    newPart.Transform.SetParent(_burgerPartsContainer, worldPositionStays: false);
                    newPart.Transform.SetAsLastSibling();
                    _burgerParts.Add(newPart);
                }

                var meta = _metaBurgerParts.Find(m => (int)m.IngredientType == _burgerData.IngredientTypes[i]);
                _burgerParts[i].ResetWith(meta.Sprite, _height);
                _height += meta.Height;
            }
        }

        private void UpdateViewAsAllReadyImpl()
        {
            for (var i = 0; i < _burgerData.IngredientTypes.Count; i++)
            {
                _burgerParts[i].GameObject.SetActive(true);
                // ShowIfNotYet keeps parts that are already visible from fading in again.
                _burgerParts[i].ShowIfNotYet();
            }
        }

        private void UpdateReadinessViewImpl()
        {
            for (var i = 0; i < _burgerData.IngredientTypes.Count; i++)
            {
                var ready = _burgerData.IsPartReady(i);
                _burgerParts[i].GameObject.SetActive(ready);
                if (ready)
                {
                    _burgerParts[i].ShowIfNotYet();
                }
            }
        }

        public void StopCoroutines()
        {
            foreach (var part in _burgerParts)
            {
                part.StopCoroutines();
            }
        }

        /// <summary>
        /// Highlights only the first part that is not ready yet, so the player is pointed to the
        /// next ingredient needed.
        /// </summary>
        private void HighlightNeedImpl()
        {
            for (var i = 0; i < _burgerData.IngredientTypes.Count; i++)
            {
                if (!_burgerData.IsPartReady(i))
                {
                    _burgerParts[i].Highlight();
                    break;
                }
            }
        }

        /// <summary>
        /// A task burger fades out, then after 0.3 seconds is rebuilt fully visible. Any other
        /// burger shows a check mark (plus particles for the user's burger) and waits 1.0 or 1.3
        /// seconds. It then fades out and is rebuilt 0.3 seconds later. After that rebuild only a
        /// burger that is not the user's reveals its ready parts; the user's burger stays hidden.
        /// </summary>
        private void ChangeViewWithImpl(BurgerData burgerData, bool isTask, bool isUserBurger)
        {
            if (isTask)
            {
                Hide();
                AnimationUtils.ProcessAfterDelay(this, 0.3f, () =>
                {
                    ResetViewWith(burgerData);
                    UpdateViewAsAllReady();
                });
            }
            else
            {
                PlayCheckAnimation();
                if (isUserBurger)
                {
                    PlayParticlesAnimation();
                }

                AnimationUtils.ProcessAfterDelay(this, isUserBurger ? 1.3f : 1.0f, () =>
                {
                    Hide();
                    AnimationUtils.ProcessAfterDelay(this, 0.3f, () =>
                    {
                        ResetViewWith(burgerData);
                        if (!isUserBurger)
                        {
                            UpdateReadinessView();
                        }
                    });
                });
            }
        }

        private void PlayCheckAnimation()
        {
            _transformCheck.SetAsLastSibling();
            // Integer division: a stack top of 56 puts the check at 28+30 = 58.
            _transformCheck.localPosition = Vector3.up * (_height / 2 + 30);
            _gameObjectCheck.SetActive(true);
        }

        private void PlayParticlesAnimation()
        {
            _transformParticles.SetAsLastSibling();
            _transformParticles.localPosition = Vector3.up * (_height / 2 + 10);
            _gameObjectParticles.SetActive(true);
            _uiParticles.ParticleSystem.Play();
        }

        #endregion
    }
}
