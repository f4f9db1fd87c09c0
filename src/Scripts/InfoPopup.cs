/*
 * Shows a titled message with a sprite loaded from Resources by the path in InfoPopupSettings, and
 * unloads that sprite once the hide effect has ended; OnCancel closes through the Cancel path.
 */
using AllaVex.Engine.UI.UIAnimations;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;

/// <summary>
/// Popup for different messages with header, content and image
/// </summary>
public class InfoPopup : BasePopupView
{
    [SerializeField]
    private TextMeshProUGUI _titleField;

    [SerializeField]
    private TextMeshProUGUI _messageField;

    [SerializeField]
    private Image _image;
    public override void Initialize(IPopupSettings settings)
    {
        InfoPopupSettings infoPopupSettings = settings as InfoPopupSettings;
        // Any other settings type is ignored, leaving the previous title, message and image in
        // place.
        if (infoPopupSettings == null)
            return;
        
        this._messageField.text = infoPopupSettings.Message;
        this._titleField.text = infoPopupSettings.Title;
        this._image.sprite = Resources.Load<Sprite>(infoPopupSettings.SpritePath);
    }
    public void OnCancel()
    {
        OnCancelButtonClick();
    }

    protected override void HideEffectEnded(ISpecialEffect specialEffect)
    {
        base.HideEffectEnded(specialEffect);
        // Unloading pairs with the Resources.Load done in Initialize.
        Resources.UnloadAsset(this._image.sprite);
    }
}
