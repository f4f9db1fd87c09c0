namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using Scripts.Engine.Analytics.Model;

    /// <summary>
    /// What the player did with an element of the UI (shown, hidden, clicked), for the analytics
    /// ("uiInteraction" event: UIAction, UIName, UIType and, when known, UILocation).
    /// </summary>
    public class UiIteractionInfo
    {
        public UiIteractionInfo(UiActionType uiAction, string uiName, UiElementType uiType, string uiLocation = null)
        {
            UiAction = uiAction;
            UiName = uiName;
            UiType = uiType;
            UiLocation = uiLocation;
        }

        public UiActionType UiAction { get; private set; }

        public string UiName { get; private set; }

        public UiElementType UiType { get; private set; }

        /// <summary>Where the element is (null when not told).</summary>
        public string UiLocation { get; private set; }
    }
}
