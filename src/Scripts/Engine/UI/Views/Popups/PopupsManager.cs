/*
 * Holds the scene's popup views and opens one by settings: Show finds the view whose exact runtime
 * type equals settings.PopupType, initializes it with the settings and then shows it with the
 * optional result callback.
 */
namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using System;
    using System.Collections.Generic;
    using Scripts.Engine.UI.Views.Popups.Settings;
    using strange.extensions.mediation.impl;
    using UnityEngine;

    /// <summary>
    /// Stores list of popups 
    /// Provides the logic for overlapping the popups
    /// </summary>
    public class PopupsManager : View, IPopupManager
    {
        [SerializeField]
        private List<BasePopupView> _popupList;

        public void Show(IPopupSettings settings, Action<PopupResult> callback = null)
        {
            BasePopupView popup = GetPopupByType(settings.PopupType);
            popup.Initialize(settings);
            popup.Show(callback);
        }

        public T Get<T>() where T : BasePopupView
        {
            return GetPopupByType(typeof(T)) as T;
        }

        /// <summary>
        /// Uses an exact type match, so a subclass never matches its base type; the first match in
        /// list order wins, and no match throws.
        /// </summary>
        private BasePopupView GetPopupByType(Type type)
        {
            foreach (BasePopupView popupView in this._popupList)
                if (popupView.GetType() == type)
                    return popupView;
            
            throw new Exception("Popup view with type " + type + " not found");
        }
    }
}
