/*
 * Strange mediator class with no members beyond its base Mediator.
 */
using strange.extensions.mediation.impl;

namespace AllaVex.Engine.UI
{
    public class WorldSpaceCanvasMediator : Mediator
    {
    }
}
