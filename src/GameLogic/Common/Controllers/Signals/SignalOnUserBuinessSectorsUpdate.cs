/*
 * Signal carrying a list of business sector ids, passed to listeners as a single list argument.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.Utilities;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Common.Controllers.Signals
{
    public class SignalOnUserBusinessSectorsUpdate : Signal<List<Id<IBusinessSector>>>
    {
	    
    }
}
