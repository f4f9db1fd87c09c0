using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Hud;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Класс предназначен для вывода фильтра.
    /// </summary>
    public class BuildingsFilter : MonoBehaviour
    {
        /// <summary>
        /// Кэш монобехавиор.
        /// </summary>
        private CacheMonobehavior _cacheMonobehavior;
        /// <summary>
        /// Тумблеры.
        /// </summary>
        public List<Filter> Filters;

        /// <summary>
        /// Сигнал на то что был обновлённый фильтр.
        /// </summary>
        public Signal<BuildingsFilter> SignalOnFilterChanged = new Signal<BuildingsFilter>();

        /// <summary>
        /// Кэшированный монобехавиор.
        /// </summary>
        public CacheMonobehavior CacheMonobehavior => _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
        /// <summary>
        /// На пробуждение игрового объекта.
        /// </summary>
        protected void Awake()
        {
            // Filters must be assigned in the inspector before Awake, otherwise the loop throws.
            foreach (var filter in Filters)
            {
                filter.Toggle.onValueChanged.AddListener((state) =>
                {
                    // Only the toggle turning on dispatches, so switching between grouped toggles
                    // fires one signal rather than two.
                    if (filter.Toggle.isOn)
                    {
                        SignalOnFilterChanged.Dispatch(this);
                    }
                });
            }
        }

        /// <summary>
        /// Данные по категории магазина строений.
        /// </summary>
        [System.Serializable]
        public class Filter
        {
            /// <summary>
            /// Категория.
            /// </summary>
            public BuildingsCategories BuildingsCategory;
            /// <summary>
            /// Переключатель.
            /// </summary>
            public Toggle Toggle;
            /// <summary>
            /// Уведомление магазина.
            /// </summary>
            public HudNotificationButton Notification;
        }

        /// <summary>
        /// Текущая выбранная категория.
        /// </summary>
        public BuildingsCategories CurrentSelectedCategory
        {
            get
            {
                // Returns the category of the first enabled toggle in list order.
                foreach (var filter in Filters)
                {
                    if (filter.Toggle.isOn)
                    {
                        return filter.BuildingsCategory;
                    }
                }

                // None is returned when no toggle is on.
                return BuildingsCategories.None;
            }
        }

    }
}
