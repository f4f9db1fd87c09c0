namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    /// <summary>
    /// A production building can't be upgraded while it produces: "OK" offers to finish the production at once
    /// for premium currency (the caller computes and charges the price), "cancel" keeps it running.
    /// </summary>
    public class UpgradeErrorPopupSettings : NotificationPopupSettings
    {
        public UpgradeErrorPopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_ERROR_POPUP_LABEL", false);
            Message = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_ERROR_POPUP_MSG_PRODUCTION_IN_PROGRESS", false);
            IsErrorMessage = true;
        }
    }
}
