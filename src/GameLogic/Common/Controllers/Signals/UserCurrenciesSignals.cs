/*
 * Currency and inventory signals. Five carry an int, two carry no payload, and the products signal
 * carries a map from product id to count.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Common.Controllers.Signals
{
    public class SignalOnSoftCurrencyStateChanged : Signal<int>
    {
	    
    }


    public class SignalOnUserInvited : Signal
    {
        
    }

    public class SignalOnNanoGemsDropped : Signal<int>
    {
    }


	public class SignalWarehouseCapacityChanged : Signal
	{
	}

	public class SignalOnHardCurrencyStateChanged : Signal<int>
	{
	}

	public class SignalOnHardCurrencyConsumed : Signal<int>
	{
	}

	public class SignalOnNanoGemsStateChanged : Signal<int>
    {
	    
    }
    public class SignalOnProductsStateChanged : Signal<Dictionary<Id<Product>, int>>
    {
	    
    }

}
