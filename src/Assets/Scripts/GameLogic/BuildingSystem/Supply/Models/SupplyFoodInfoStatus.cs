/// <summary>
/// Status of a food supply (ISupplyFoodInfo.Status, the server's "status"): waiting for products, supply running,
/// supply started on the client and not yet confirmed by the server, reward ready to claim.
/// </summary>
public enum SupplyFoodInfoStatus
{
    Standby = 0,
    SupplyLaunched = 1,
    SupplyLaunched_NonVerificated = 2,
    ReadyToCollectReward = 3
}
