/*
 * Casts a ray from the main camera through a screen position and returns the first hit within 1000
 * units. When there is no main camera or nothing is hit, it returns a default RaycastHit, whose
 * collider is null.
 */
namespace Assets.LanraRa.Input.InputController
{
    using UnityEngine;
 
    public static class InputTools
    {
        public static RaycastHit RaycastScene(Vector3 touchPosition, int layerMask = ~0)
        {
            if (Camera.main == null)
            {
                return new RaycastHit();
            }

            RaycastHit hit;

            // Only x and y of the position are passed on; its z is dropped.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(touchPosition.x, touchPosition.y));
            if (Physics.Raycast(ray, out hit, 1000, layerMask))
            {
                return hit;
            }

            return new RaycastHit();
        }
    }
}
