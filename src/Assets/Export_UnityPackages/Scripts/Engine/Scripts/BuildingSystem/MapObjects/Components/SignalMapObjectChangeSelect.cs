/*
 * StrangeIoC signal type whose listeners receive a map object Id and a Boolean.
 */
using System;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class SignalMapObjectChangeSelect : Signal<Id<IMapObject>, Boolean>
    {
		
    }
}
