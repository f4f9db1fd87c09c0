using System;

/// <summary>
/// Подарочная карта, которую игрок покупает за нано-гемы.
/// </summary>
public interface IGiftCardItem
{
    int CurrencyPrice { get; }
    int GemsCount { get; }
    CardType Type { get; }
    string CountryCode { get; }

    void BuyBundle(string username, string email, Action successCallback = null);

    void FillData(int currencyPrice, int gemsCount, CardType cardType, string countryCode);
}
