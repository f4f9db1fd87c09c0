using UnityEngine;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    /// <summary>
    /// Popup that appears on the map screen after player pressed Back button
    /// </summary>
    public class GameExitPopupView : PopupView
    {   
        /// <summary>
        /// Left empty so the texts and buttons set up in the prefab are kept.
        /// </summary>
        public override void Initialize(IPopupSettings settings)
        {
        }
    }
}
