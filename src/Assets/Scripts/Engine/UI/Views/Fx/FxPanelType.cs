/// <summary>
/// What the full-screen celebration popup (<see cref="FxPopUpPanelView"/>) celebrates: a finished quest, an order
/// sent from the order desk, an earned achievement. An order-desk celebration waits while the order desk is on top.
/// </summary>
public enum FxPanelType
{
    Quest,
    OrderDesk,
    Achievement
}
