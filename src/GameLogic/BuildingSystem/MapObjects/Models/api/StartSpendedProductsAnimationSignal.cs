using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Starts the animation of spent products: the products (id → count) fly from the warehouse counter of the HUD
	/// to the screen position where they were spent (a building, a field, an order box).
	/// </summary>
	public class StartSpendedProductsAnimationSignal : Signal<Vector3, Dictionary<Id<Product>, int>>
	{
	}
}
