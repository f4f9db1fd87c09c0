namespace Assets.Scripts.Engine.Analytics.Model.api
{
    using Assets.LanraRa.Utilities;

    // Покупка за реальные деньги (in-app): что куплено, за сколько и в какой валюте, чек магазина.
    public interface IApBillingEventData
    {
        IBillingsItem Item { get; }

        Id<IBillingsItem> ItemId { get; }

        string Currency { get; }

        int Amount { get; }

        string Receipt { get; }
    }
}
