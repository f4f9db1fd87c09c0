/*
 * Lists toggle filters for trade categories and turns any toggle change into one signal that
 * carries the filter itself. Awake wires every toggle and makes it interactable, with the normal
 * material and full icon opacity. Listeners then read CurrentSelectedCategory to learn which
 * category is on. Setting that property switches a toggle on, which fires the same signal.
 */
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Views.Shared.Filters;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class TradeFilter : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private Material                _grayScaleMaterial;
        [SerializeField] private Material                _normalMaterial;
        [SerializeField] private List<TradeToggleFilter> _tradeFilterList = new List<TradeToggleFilter>();

        #endregion

        #region Fields

        public Signal<TradeFilter> SignalOnFilterChanged = new Signal<TradeFilter>();
        
        #endregion


        public CacheMonobehavior CacheMonobehavior =>
            _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));

        private CacheMonobehavior _cacheMonobehavior;
        #region Inherited from Unity

        protected void Awake()
        {
            for (int i = 0; i < _tradeFilterList.Count; i++)
            {
                // The listener fires on every value change, so a toggle turning off dispatches the
                // signal as well, not only one turning on.
                _tradeFilterList[i].Toggle.onValueChanged.AddListener(
                                                                      (state) => { SignalOnFilterChanged.Dispatch(this); });
                SetFilterEnabled(true, _tradeFilterList[i]);
            }
        }

        #endregion

        public TradeType CurrentSelectedCategory
        {
            // Returns the category of the first toggle that is on, in list order, or
            // TradeType.Unsupported when none is on.
            get
            {
                foreach (TradeToggleFilter filter in _tradeFilterList)
                {
                    if (filter.Toggle.isOn)
                    {
                        return filter.TradeCategory;
                    }
                }

                return TradeType.Unsupported;
            }
            // Only the first matching toggle that is off gets switched on. If a matching toggle is
            // already on, nothing changes and no signal fires. Other toggles are not switched off
            // here.
            set
            {
                foreach (TradeToggleFilter filter in _tradeFilterList)
                {
                    if (filter.TradeCategory == value && !filter.Toggle.isOn)
                    {
                        filter.Toggle.isOn = true;
                        break;
                    }
                }
            }
        }


        #region Private methods

        /// <summary>
        /// Enabled gives an interactable toggle with alpha 1 and the normal material; disabled
        /// gives a non-interactable toggle with alpha 0.5 and the grayscale material.
        /// </summary>
        private void SetFilterEnabled(bool isEnabled, TradeToggleFilter filter)
        {
            filter.Toggle.interactable = isEnabled;
            SetFilterIconOpacity(filter, !isEnabled ? 0.5f : 1f);
            filter.Icon.material = !isEnabled ? _grayScaleMaterial : _normalMaterial;
        }

        private void SetFilterIconOpacity(TradeToggleFilter filter, float opacity)
        {
            // Color is a struct, so the alpha is replaced on a copy and the whole value is
            // assigned back to the icon.
            Color color = filter.Icon.color;
            filter.Icon.color = new Color(color.r, color.g, color.b, opacity);
        }

        #endregion
    }

    [Serializable]
    public class TradeToggleFilter : Filter
    {
        #region Inspector

        public TradeType TradeCategory;
        public Image     Icon;

        #endregion
    }
}
