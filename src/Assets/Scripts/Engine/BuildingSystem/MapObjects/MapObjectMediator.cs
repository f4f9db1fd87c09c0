/*
 * Mediator for map objects that adds nothing to the base Mediator.
 */
using strange.extensions.mediation.impl;

public class MapObjectMediator : Mediator
{
}
