/*
 * Keeps a TextMeshProUGUI on the same object showing the localized text for LocalizedKey. Awake
 * caches the component. Start subscribes to language changes and applies the text at once if
 * localization is already initialised; otherwise the text first appears on the next
 * language-change event. OnDestroy unsubscribes unless the application is quitting.
 */
using System;
using UnityEngine;
using TMPro;

[Serializable]
public class UITextMLS : MonoBehaviour
{
    public string LocalizedKey = string.Empty;
    public bool IsRichText = true;
    public bool KeySetted;

    private TextMeshProUGUI _text;

    public Utility.ETextProperty[] TextProperties;

    private void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        if (LocalizationMLS.Instance != null)
        {
            LocalizationMLS.Instance.OnChangedLanguage += OnChangeLanguage;
            if (LocalizationMLS.Instance.IsInited == true)
            {
                OnChangeLanguage();
            }
        }
    }

    private void OnDestroy()
    {
        if (LocalizationMLS.IsQuitting == false && LocalizationMLS.Instance != null)
        {
            LocalizationMLS.Instance.OnChangedLanguage -= OnChangeLanguage;
        }
    }

    private void OnChangeLanguage()
    {
        if (LocalizationMLS.IsQuitting == false && LocalizationMLS.Instance != null)
        {
            // An empty key only logs a warning; the lookup still runs with that key.
            if (LocalizedKey == string.Empty)
            {
                // The arguments appear as {1}/{0}, so the message reads as parent name followed by
                // object name.
                Debug.LogWarning(string.Format("No key assigned for {1}/{0}", gameObject.name, transform.parent == null ? string.Empty : transform.parent.gameObject.name));
            }

            Utility.SetValueText(_text, Utility.StringProperty(LocalizationMLS.Instance.GetText(LocalizedKey, IsRichText), TextProperties));
        }
    }
}
