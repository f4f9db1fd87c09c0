/*
 * Turns the server's nested card list into flat gift card items created through the injector.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.ServerCommunication.Models;
using System.Collections.Generic;
using strange.extensions.injector.api;

public class GiftCardItemList : IGiftCardItemList
{
    [Inject] public IInjectionBinder jInjectionBinder { get; set; }
    
    [JsonProperty("cardList")]
    public Dictionary<string, List<Dictionary<int, int>>> GiftCards { get; set; }

    /// <summary>
    /// The position of each inner dictionary in a country's list gives the card type, and each
    /// entry gives price and gem count. For example, {"X": [{10:50}, {20:90, 30:120}]} yields
    /// X/type 0/10/50, X/type 1/20/90 and X/type 1/30/120. The type index restarts at 0 for each
    /// country.
    /// </summary>
    public List<IGiftCardItem> ConvertServerDataToGiftCardItems()
    {
        var items = new List<IGiftCardItem>();
        
        foreach (var pair in GiftCards)
        {
            int cardTypeIndex = 0;
            foreach (var cardType in pair.Value)
            {
                foreach (var cardCost in cardType)
                {
                    var item = jInjectionBinder.GetInstance<IGiftCardItem>();
                    item.FillData(cardCost.Key, cardCost.Value, (CardType) cardTypeIndex, pair.Key);
                    items.Add(item);
                }
                cardTypeIndex++;
            }
        }

        return items;
    }
}
