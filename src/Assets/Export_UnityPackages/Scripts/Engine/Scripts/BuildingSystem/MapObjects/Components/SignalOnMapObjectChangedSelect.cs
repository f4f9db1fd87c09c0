/*
 * StrangeIoC signal type whose listeners receive a MapObjectView and a Boolean.
 */
using System;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class SignalOnMapObjectChangedSelect : Signal<MapObjectView, Boolean>
    {
		
    }
}
