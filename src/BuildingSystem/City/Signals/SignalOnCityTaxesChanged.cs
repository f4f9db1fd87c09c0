/*
 * StrangeIoC signal that carries a CityTaxes value to its listeners.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
  public class SignalOnCityTaxesChanged : Signal<CityTaxes>
  {
  }
}
