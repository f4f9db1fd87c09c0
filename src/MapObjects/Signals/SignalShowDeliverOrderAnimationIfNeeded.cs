/*
 * Signal carrying a business sector id for the order-desk delivery animation.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using strange.extensions.signal.impl;

public class SignalShowOrderDeskDeliverAnimation : Signal<Id<IBusinessSector>> {}
