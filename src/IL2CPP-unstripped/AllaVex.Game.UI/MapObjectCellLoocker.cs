/*
 * Places a marker over a map object's cell footprint on the city grid rather than over its mesh
 * bounds. Each late frame it takes the sector view's world x/z, adds the object's grid position
 * and a pivot offset built from the object's dimensions, and raises the point to the object's
 * depth. It then shifts the point back along x and z by a height offset that depends on that depth
 * and on the camera angle. The angle comes from SetMapData and stays 0 until that is called.
 */
namespace AllaVex.Engine.UI.Components
{
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
    using AllaVex.GameLogic.GameManager.Models.api;
    using AllaVex.GameLogic.Utilities;
    using UnityEngine;

    public class MapObjectCellLoocker : MapObjectLooker
    {
        /// <summary>
        /// Camera angle in degrees passed to the height-offset calculation; only SetMapData changes
        /// it.
        /// </summary>
        private float _cameraDegrees;

        [Inject]
        public IGameManager jGameManager { get; set; }

        /// <summary>
        /// Replaces the base per-frame update entirely, so MapObjectLooker's zoom scaling, custom
        /// offset and custom rotation are not applied here.
        /// </summary>
        protected override void LateUpdate()
        {
            Vector3 worldPosition;
            if (Target == null)
            {
                return;
            }
            CityMapView mapView = this.jGameManager.GetMapView(Target.MapObjectModel.SectorId);
            // Map X goes to world x and map Y goes to world z.
            Assets.LanraRa.Utilities.Vector2F cellPosition = new Vector2F(mapView.transform.position.x, mapView.transform.position.z) + Target.MapObjectPosition.ToVector2F();
            Assets.LanraRa.Utilities.Vector2F dimensions = Target.MapObjectModel.Dimensions;
            // Pivots without a case here, such as Random, TopSomeMore or CenterRoad, leave the
            // point at the object's grid origin, the same as Bottom.
            switch (base.Pivot)
            {
                case PivotModes.Bottom:
                    break;

                case PivotModes.Center:
                    // Example: dimensions (4, 2) add (2, 1), which puts the point at the middle of
                    // the footprint.
                    cellPosition += dimensions / 2f;
                    break;

                case PivotModes.Top:
                    cellPosition += dimensions;
                    break;

                case PivotModes.Left:
                    cellPosition += new Vector2F(0f, dimensions.Y);
                    break;

                case PivotModes.Right:
                    cellPosition += new Vector2F(dimensions.X, 0f);
                    break;

                case PivotModes.BottomLeft:
                    cellPosition += new Vector2F(0f, dimensions.Y / 2f);
                    break;

                case PivotModes.BottomRight:
                    cellPosition += new Vector2F(dimensions.X / 2f, 0f);
                    break;

                case PivotModes.TopLeft:
                    cellPosition += new Vector2F(dimensions.X / 2f, dimensions.Y);
                    break;

                case PivotModes.TopRight:
                    cellPosition += new Vector2F(dimensions.X, dimensions.Y / 2f);
                    break;
            }
            float depth = Target.Depth;
            worldPosition = default(Vector3);
            worldPosition.y = depth;
            // Both x and z get the same negative offset computed from depth and camera angle,
            // moving the point diagonally in the ground plane before the cell position is added.
            worldPosition.x = worldPosition.z = -MapObjectGeometry.GetHeightOffset(depth, this._cameraDegrees);
            worldPosition += new Vector3(cellPosition.X, 0f, cellPosition.Y);
            base.CacheMonobehavior.CachedTransform.position = worldPosition;
            // Rotation is always copied from the target.
            base.CacheMonobehavior.CachedTransform.rotation = Target.CacheMonobehavior.CachedTransform.rotation;
        }

        public void SetMapData(float cameraDegrees)
        {
            _cameraDegrees = cameraDegrees;
        }
    }
}
