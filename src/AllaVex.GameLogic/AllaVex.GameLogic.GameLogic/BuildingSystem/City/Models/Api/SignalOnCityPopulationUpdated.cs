/*
 * Parameterless StrangeIoC signal type for city population updates.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
  public class SignalOnCityPopulationUpdated : Signal
  {
  }
}
