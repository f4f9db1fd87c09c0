/*
 * StrangeIoC signal that hands each listener one ShortCityData when dispatched.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.Authorize
{
    public class SignalShowChangeAccountPanel : Signal<ShortCityData>
    {
    }
}
