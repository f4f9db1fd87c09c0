namespace Assets.Scripts.Engine.UI.Views.Popups.Settings
{
    using System;

    /// <summary>
    /// What a popup shows: the type of the popup view that shows it (the popups manager picks the view of that type)
    /// and the texts of the common popup (title, message, the confirm and cancel buttons; a button without text is hidden).
    /// Each settings class carries besides the data that its own popup view reads.
    /// </summary>
    public interface IPopupSettings
    {
        /// <summary>The type of the popup view (a <see cref="BasePopupView"/>) that shows these settings.</summary>
        Type PopupType { get; }

        string Title { get; }

        string Message { get; }

        string ConfirmButtonText { get; }

        string CancelButtonText { get; }

        /// <summary>True for an error message (the popup gets the red background).</summary>
        bool IsErrorMessage { get; }
    }
}
