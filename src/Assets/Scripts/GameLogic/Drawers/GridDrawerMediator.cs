/*
 * Mediator bound to GridDrawer whose registration only runs the base behaviour.
 */
using strange.extensions.mediation.impl;

public class GridDrawerMediator : Mediator
{
    [Inject]
    public GridDrawer View { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
    }
}
