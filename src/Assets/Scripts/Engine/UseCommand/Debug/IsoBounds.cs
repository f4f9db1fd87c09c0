/*
 * Draws an orange wire box outlining the selected map object's footprint, using Dimentions x and y
 * as world X and Z extents.
 */
using UnityEngine;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;

[ExecuteInEditMode]
[RequireComponent(typeof(MapObjectView))]
public class IsoBounds : MonoBehaviour {
	
	void OnDrawGizmosSelected()
	{
		//draw iso 
		var building = GetComponent<MapObjectView>();
		Gizmos.color = new Color(1f,0.6f,0f);

        var size = new Vector3(building.Dimentions.x, 0, building.Dimentions.y);
        // Shifting the center by half the size makes the box start at the object's position and
        // extend toward +X and +Z.
        var ofset = transform.position + size * 0.5f;
        Gizmos.DrawWireCube(ofset, size);
    }
}
