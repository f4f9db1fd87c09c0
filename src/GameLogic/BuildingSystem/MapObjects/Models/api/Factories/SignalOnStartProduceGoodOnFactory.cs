/*
 * Declares a StrangeIoC signal that passes a ProdactionStartInfo from the analytics model to its
 * listeners.
 */
using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories
{
	public class SignalOnStartProduceGoodOnFactory : Signal<ProdactionStartInfo>
	{
	}
}
