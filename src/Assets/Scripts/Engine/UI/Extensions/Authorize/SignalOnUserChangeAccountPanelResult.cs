/*
 * StrangeIoC signal that hands its listeners a ChooseWorldResult together with a ShortCityData.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Impl;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.Authorize
{
    public class SignalOnUserChangeAccountPanelResult : Signal<ChooseWorldResult, ShortCityData>
    {
    }
}
