/*
 * Subscribes the injected view's UpgradePlain to SignalOnInitMap when the mediator registers, so
 * every map initialisation after that re-evaluates which plains are shown.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using strange.extensions.mediation.impl;
using UnityEngine;
 
public class PlainsControllerMediator : Mediator
{
    [Inject]
    public PlainsControllerView View { get; set; }
 
    [Inject]
    public SignalOnInitMap SignalOnInitMap { get; set; }
 
    public override void OnRegister()
    {
        base.OnRegister();
        SignalOnInitMap.AddListener(View.UpgradePlain);
    }
}
