/*
 * Builds and places a rounded-rectangle area-of-effect overlay around a map object. InitializeArea
 * stores the object, layout and area size, puts a filled area mesh on this object's own
 * MeshFilter, and puts a border mesh on BorderFilter when one is assigned. SetActiveArea shows or
 * hides the overlay and its border, and repositions it when showing. ChangeLayout stores a new
 * layout and repositions at once. Positioning reads MapObject and AreaSize, so InitializeArea must
 * run before either call.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Assets.LanraRa.Utilities;

namespace AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants
{
    [RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
    public class AreaOfEffectView : View
    {
        private const int NumCornerVertices = 10;
        private const float BorderSize = 0.2f;
        private const float InnerRadius = 0.4f;
        private const float OuterRadius = 0.2f;

        public MeshFilter BorderFilter;
        public MeshRenderer BorderRender;

        private CacheMonobehavior _cacheMonobehavior;

        public IMapObject MapObject { get; private set; }
        public AoeLayout CurrentLayout { get; private set; }

        public Vector2 AreaSize { get; private set; }

        public CacheMonobehavior CacheMonobehavior
        {
            // The cache wrapper is created on first access and reused afterwards.
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        /// <summary>
        /// Registers with the Strange context only when auto-registration is on and registration
        /// has not happened yet; base Awake is not called.
        /// </summary>
        protected override void Awake()
        {
            if (autoRegisterWithContext && !registeredWithContext)
                this.bubbleToContext(this, true, true);
        }

        public void InitializeArea(IMapObject building, AoeLayout layout, Vector2 areaSize, Color borderColor, Color areaColor)
        {
            
            MapObject = building;
            AreaSize = areaSize;
            CurrentLayout = layout;
            
            // The area reaches areaSize beyond each side of the building, so it is doubled and
            // added to the footprint; for example, area (3,2) around a 2x2 building gives an outer
            // size of (8,6).
            Vector2 outerSize = areaSize * 2 + building.Dimensions.ToVector2();
            var outerVertex = Assets.Scripts.Engine.Utilities.Meshes.MeshUtils.GenerateRoundedRectVertices(outerSize, Vector3.zero, BorderSize, NumCornerVertices);
            // The inner outline is the outer size shrunk by BorderSize on both axes, for example
            // (8,6) becomes (7.8,5.8); the band between the two outlines forms the border.
            var innerVertex = Assets.Scripts.Engine.Utilities.Meshes.MeshUtils.GenerateRoundedRectVertices(outerSize - new Vector2(BorderSize, BorderSize), Vector3.zero, InnerRadius, NumCornerVertices);
            
            // Creating meshes
            var areaMesh = Assets.Scripts.Engine.Utilities.Meshes.MeshUtils.GenerateAreaMesh(outerVertex, areaColor);
            // The second border colour keeps borderColor's RGB and scales its alpha by InnerRadius
            // (0.4), so an opaque border fades to alpha 0.4.
            var borderMesh = Assets.Scripts.Engine.Utilities.Meshes.MeshUtils.GenerateBorderMesh(outerVertex, innerVertex, borderColor, borderColor * new Color(1f, 1f, 1f, InnerRadius));

            CacheMonobehavior.GetCacheComponent<MeshFilter>().mesh = areaMesh;
            if (BorderFilter != null)
                BorderFilter.mesh = borderMesh;
        }

        public void SetActiveArea(bool isActive, bool isShowBorder)
        {
            CacheMonobehavior.CachedGameObject.SetActive(isActive);
            if (BorderRender != null)
            {
                BorderRender.enabled = isActive && isShowBorder;
            }
            
            // A hidden overlay is not moved, so its position is refreshed only when it is shown.
            if (isActive == false) return;

            MoveAreaToLayot();
        }

        public void ChangeLayout(AoeLayout layout)
        {
            CurrentLayout = layout;
            MoveAreaToLayot();
        }

        private void MoveAreaToLayot()
        {
            // The offset is added to the parent's world position, so the overlay needs a parent
            // transform.
            Vector3 pos = CacheMonobehavior.CachedTransform.parent.position;
            pos += AoeUtlitis.GetAoeOffsetPosition(CurrentLayout, MapObject.Dimensions.ToVector2(), AreaSize);
            CacheMonobehavior.CachedTransform.position = pos;
        }
    }
}
