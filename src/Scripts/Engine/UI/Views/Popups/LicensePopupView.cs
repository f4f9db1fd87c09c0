namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using UnityEngine;
    using UnityEngine.UI;
    /// <summary>
    /// Used for showing User license popU
    /// Could have OK Button depending on de situation(opened from settings or on login screen as the first launch)
    /// </summary>
    public class LicensePopupView : BasePopupView
    {
        [SerializeField]
        private ScrollRect _licenseScroll;
    }
}
