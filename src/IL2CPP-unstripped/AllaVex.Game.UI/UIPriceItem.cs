/*
 * Shows a needed resource amount and whether the held amount covers it: the label and sprite
 * switch between the available and not-enough looks on each update.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class UIPriceItem : View
{
    public Text PriceLabelNeeded;

    public Image ResourcesCounterImage;

    public Sprite notEnoughtResources;
    public Sprite enoughtResources;

    public Color availablePriceColor;

    public void UpdatePrice(int need, int have)
    {
        gameObject.SetActive(true);

        // The object may be activating here for the first time, so it registers with the context
        // now if auto-registration has not yet happened.
        if (autoRegisterWithContext && !registeredWithContext)
        {
            bubbleToContext(this, true, false);
        }

        // Example: need 10 with have 10 counts as enough, while have 9 turns the text red.
        if (have >= need)
        {
            PriceLabelNeeded.color = availablePriceColor;
            ResourcesCounterImage.sprite = enoughtResources;
        }
        else
        {
            PriceLabelNeeded.color = Color.red;
            ResourcesCounterImage.sprite = notEnoughtResources;
        }

        PriceLabelNeeded.text = need.ToString();
    }
}
