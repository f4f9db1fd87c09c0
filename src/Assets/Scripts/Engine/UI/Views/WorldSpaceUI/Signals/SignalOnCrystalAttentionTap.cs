/*
 * Dispatching this signal hands one IMapObject to its listeners; the subclass gives it its own
 * type.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    public class SignalOnCrystalAttentionTap : Signal<IMapObject>
    {

    }
}
