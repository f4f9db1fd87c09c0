/*
 * Shows a rectangular build-place marker. Show activates the object, moves the root and the
 * particle emitter, and resizes the particle box. It rebuilds two meshes only when the size
 * differs from the previous call: a filled rounded area on the pulsing filter and a dashed outline
 * on the non-pulsing one. The last size is the only state kept between calls.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Utilities.Meshes;
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialBuildPlace : BaseTutorialMapObject
    {
        private const int AreaNumCornerVertices = 10;
        private const float AreaOuterRadius = 0.1f;
        private const float BorderThick = 0.2f;
        private const float PartLength = 0.6f;
        private const float PartsSpace = 0.4f;

        [SerializeField]
        private Transform _transformParticles;
        [SerializeField]
        private MeshFilter _meshFilterPulsingBorder;
        [SerializeField]
        private MeshFilter _meshFilterNotPulsingBorder;
        [SerializeField]
        private ParticleSystem _particleSystem;

        /// <summary>
        /// Starts at zero, so a first Show with zero dimensions never builds the border meshes.
        /// </summary>
        private Vector2F _lastDimensions = Vector2F.zero;

        public void Show(Vector3 worldPosition, Vector3 depthWorldPosition, Vector2F dimensions)
        {
            // The root and the particles get separate positions, so the emitter can sit at a
            // different depth from the outline.
            ActivateAndUpdatePositions(worldPosition, depthWorldPosition);
            UpdateParticles(dimensions);
            UpdateBorderIfNeed(dimensions);
        }

        private void ActivateAndUpdatePositions(Vector3 worldPosition, Vector3 depthWorldPosition)
        {
            _gameObject.SetActive(true);
            _transform.position = worldPosition;
            _transformParticles.position = depthWorldPosition;
        }

        private void UpdateParticles(Vector2F dimensions)
        {
            // ShapeModule is a struct view onto the live system, so setting box on this copy still
            // resizes the emitter.
            ParticleSystem.ShapeModule shapeModule = _particleSystem.shape;
            shapeModule.box = new Vector3(dimensions.X, dimensions.Y, AreaOuterRadius);
        }

        private void UpdateBorderIfNeed(Vector2F dimensions)
        {
            // Skipping an unchanged size avoids regenerating and reassigning both meshes on every
            // Show.
            if (_lastDimensions != dimensions)
            {
                UpdateBorder(dimensions);
                _lastDimensions = dimensions;
            }
        }

        private void UpdateBorder(Vector2F dimensions)
        {
            // The outline is drawn BorderThick inside the given size, so for dimensions 3 by 2 the
            // rounded rectangle is 2.8 by 1.8.
            Vector2 borderInnerDimensions = new Vector2(dimensions.X - BorderThick, dimensions.Y - BorderThick);
            List<Vector3> points = MeshUtils.GenerateRoundedRectVertices(borderInnerDimensions, Vector3.zero, AreaOuterRadius, AreaNumCornerVertices);

            _meshFilterPulsingBorder.mesh = MeshUtils.GenerateAreaMesh(points, ColorArea);

            // Dashes are 0.6 long with 0.4 gaps and 0.2 thick, centred on the origin of the
            // marker's local space.
            _meshFilterNotPulsingBorder.mesh = MeshUtils.GenerateDashedRectMesh(Vector3.zero, borderInnerDimensions, BorderThick, PartLength, PartsSpace, ColorBorder, true);
        }
    }
}
