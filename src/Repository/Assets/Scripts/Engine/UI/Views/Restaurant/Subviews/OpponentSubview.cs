/*
 * Shows the opponent's current burger on one BurgerItem and forwards resets, burger changes and
 * readiness refreshes to it.
 */
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class OpponentSubview : MonoBehaviour
    {
        [SerializeField] private BurgerItem _burgerItemProgress;

        public void ResetViewWith(BurgerData burgerData)
        {
            _burgerItemProgress.ResetViewWith(burgerData);
        }

        public void ChangeCurrentBurger(BurgerData burgerData)
        {
            // Both flags are false here, while the shared burger container passes its task flag
            // and true.
            _burgerItemProgress.ChangeViewWith(burgerData,false, false);
        }

        public void UpdateReadinessView()
        {
            _burgerItemProgress.UpdateReadinessView();
        }
    }
}
