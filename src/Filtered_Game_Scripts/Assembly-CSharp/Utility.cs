using TMPro;

/// <summary>Text helpers of the localization (UITextMLS): properties applied to a localized text, and setting it.</summary>
public static class Utility
{
    /// <summary>How a localized text is shown.</summary>
    public enum ETextProperty
    {
        UpperCase,
        LowerCase
    }

    /// <summary>The text with the given properties applied, in their order.</summary>
    public static string StringProperty(string text, ETextProperty[] properties)
    {
        if (text == null || properties == null)
        {
            return text;
        }

        foreach (var property in properties)
        {
            switch (property)
            {
                case ETextProperty.UpperCase:
                    text = text.ToUpperInvariant();
                    break;
                case ETextProperty.LowerCase:
                    text = text.ToLowerInvariant();
                    break;
            }
        }

        return text;
    }

    public static void SetValueText(TMP_Text textComponent, string value)
    {
        if (textComponent != null)
        {
            textComponent.text = value;
        }
    }
}
