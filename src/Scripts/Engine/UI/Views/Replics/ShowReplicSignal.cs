/*
 * Signal carrying a sector, the text and a position for showing a replic.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using strange.extensions.signal.impl;

public class ShowReplicSignal : Signal<BusinessSectorsTypes, string, ReplicPosition>
{
}
