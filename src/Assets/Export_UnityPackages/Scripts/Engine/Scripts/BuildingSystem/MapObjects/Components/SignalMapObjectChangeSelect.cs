using System;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class SignalMapObjectChangeSelect : Signal<Id_IMapObject, Boolean>
    {
		
    }
}
