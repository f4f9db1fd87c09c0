using System;

namespace AllaVex.GameLogic.SoftCurrencyStore
{
    /// <summary>
    /// Пакет монет банка: сколько монет даёт и сколько премиум-валюты стоит.
    /// </summary>
    public interface ISoftCurrencyBundle
    {
        string Title { get; }

        int HardCurrencyPrice { get; }

        int SoftCurrenctyAmount { get; }

        /// <summary>
        /// Покупает пакет за премиум-валюту; callback получает, удалась ли покупка
        /// </summary>
        void BuyBundle(Action<bool> callback);
    }
}
