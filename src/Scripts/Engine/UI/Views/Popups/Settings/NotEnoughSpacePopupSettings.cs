namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// Tells the player that the warehouse is full (<see cref="WarehousePopUpView"/>) and asks whether to upgrade it;
    /// <see cref="PopupResult.Ok"/> means the player wants to, and the caller opens the warehouse.
    /// </summary>
    public class NotEnoughSpacePopupSettings : IPopupSettings
    {
        public NotEnoughSpacePopupSettings()
        {
            Title = Singleton<LocalizationMLS>.Instance.GetText("FULLWHPOPUP_LABEL_FULL_WAREHOUSE", false);
            Message = Singleton<LocalizationMLS>.Instance.GetText("FULLWHPOPUP_MSG_ASK_INCREASE_WAREHOUSE_CAPACITY", false);
            ConfirmButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_UPGRADE", false);
            CancelButtonText = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_CANCEL", false);
        }

        public Type PopupType
        {
            get { return typeof(WarehousePopUpView); }
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmButtonText { get; set; }

        public string CancelButtonText { get; set; }

        public bool IsErrorMessage { get; set; }
    }
}
