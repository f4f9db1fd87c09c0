/*
 * One gift card offer, given its values by FillData after the injector creates it. BuyBundle first
 * checks BuyNanoGems with the gem cost. Only when that returns true does it ask the server to buy
 * the card with the price, user details, country and type, passing the success callback through.
 * Otherwise nothing is sent and no callback runs.
 */
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using System;

public class GiftCardItem : IGiftCardItem
{
    public int CurrencyPrice { get; private set; }
    public int GemsCount { get; private set; }
    public CardType Type { get; private set; }
    public string CountryCode { get; private set; }

    [Inject] public IPlayerProfile jPlayerProfile { get; set; }
    [Inject] public IServerCommunicator jServerCommunicator { get; set; }

    public void BuyBundle(string username, string email, Action successCallback = null)
    {
        if (jPlayerProfile.PlayerResources.BuyNanoGems(GemsCount))
        {
            jServerCommunicator.PurchaseGiftCard(CurrencyPrice, username, email, CountryCode, Type, successCallback);
        }
    }
    
    public void FillData(int currencyPrice, int gemsCount, CardType cardType, string countryCode)
    {
        CurrencyPrice = currencyPrice;
        GemsCount = gemsCount;
        Type = cardType;
        CountryCode = countryCode;
    }

}
