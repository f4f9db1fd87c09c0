using System.Collections.Generic;

/// <summary>
/// State of a food supply building's delivery (server's "food_supply_info"): the slots to load, the status, and
/// when the launched supply ends (TimeOff, server UTC seconds; NonVerificatedTimeOff until the server confirms).
/// </summary>
public interface ISupplyFoodInfo
{
    long TimeOff { get; set; }

    SupplyFoodInfoStatus Status { get; set; }

    List<ISupplyFoodSlotItem> SupplyFoodSlotItems { get; set; }

    long NonVerificatedTimeOff { get; set; }

    void Init();

    void Dispose();
}
