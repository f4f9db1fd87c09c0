/*
 * Shows a road-placement marker between two world points. Show computes the start-to-end offset
 * once and moves the start, end, border and road transforms. It then rebuilds two meshes in the
 * local space of transforms placed at the start point: a dashed stadium-shaped outline and a
 * filled rounded strip. Both meshes are regenerated on every call. World X and Z differences are
 * mapped onto local X and Y, so the meshes lie in a plane whose local Y follows world Z.
 */
using Assets.Scripts.Engine.Utilities.Meshes;
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialRoadPlace : BaseTutorialMapObject
    {
        private const int RoadNumCornerVertices = 12;
        private const float Thick = 1f;
        /// <summary>
        /// Must stay half of Thick so the road strip extends exactly its own half-width past each
        /// end.
        /// </summary>
        private const float HalfThick = 0.5f;
        private const float BorderThick = 0.2f;
        private const float BorderRadius = 0.6f;
        private const float PartLength = 0.3f;
        private const float PartsSpace = 0.2f;

        [SerializeField]
        private GameObject _gameObjectStart;
        [SerializeField]
        private GameObject _gameObjectEnd;

        [SerializeField]
        private Transform _transformStart;
        [SerializeField]
        private Transform _transformEnd;
        [SerializeField]
        private Transform _transformBorder;
        [SerializeField]
        private Transform _transformRoad;

        [SerializeField]
        private MeshFilter _meshFilterBorder;
        [SerializeField]
        private MeshFilter _meshFilterRoad;

        public GameObject GameObjectStart
        {
            get
            {
                return _gameObjectStart;
            }
        }

        public GameObject GameObjectEnd
        {
            get
            {
                return _gameObjectEnd;
            }
        }


        public void Show(Vector3 startWorldPosition, Vector3 endWorldPosition)
        {
            // For start (0,0,0) and end (0,0,3) the direction is (0,3,0). A zero offset normalizes
            // to a zero vector, which collapses the outline onto the origin.
            Vector3 direction = new Vector3(endWorldPosition.x - startWorldPosition.x,
                                            endWorldPosition.z - startWorldPosition.z);
            Vector3 directionNormalized = direction.normalized;

            ActivateAndUpdatePositions(startWorldPosition, endWorldPosition);
            InitBorder(direction, directionNormalized);
            InitRoad(direction, directionNormalized);
        }

        private void ActivateAndUpdatePositions(Vector3 startWorldPosition, Vector3 endWorldPosition)
        {
            _gameObject.SetActive(true);

            _transformStart.position = startWorldPosition;
            _transformEnd.position = endWorldPosition;

            // Border and road meshes are built relative to the start point, so their transforms
            // sit there rather than between the points.
            _transformBorder.position = startWorldPosition;
            _transformRoad.position = startWorldPosition;
        }

        private void InitBorder(Vector3 direction, Vector3 directionNormalized)
        {
            // Rotating (x,y) to (-y,x) gives the left-hand perpendicular; for direction (4,0) it
            // is (0,1).
            Vector3 directionNormalizedRotated90 = new Vector3(-directionNormalized.y, directionNormalized.x);

            Vector3 halfCornerRadiusVectorNormalized = directionNormalizedRotated90 * BorderRadius;
            // With direction (4,0), the points so far are (0,0.6) and (4,0.6). The arc then sweeps
            // 180 degrees around (4,0) and ends near (4,-0.6).
            Vector3 topStartBorderCornerPosition = halfCornerRadiusVectorNormalized;
            Vector3 topEndBorderCornerPosition = halfCornerRadiusVectorNormalized + direction;
            Vector3 bottomEndBorderCornerPosition = -halfCornerRadiusVectorNormalized;

            List<Vector3> startAndEndPoints = new List<Vector3> { topStartBorderCornerPosition, topEndBorderCornerPosition };
            float angleBetweenStartPointAndAxisX = MeshUtils.AngleFromAxisX(directionNormalizedRotated90);
            startAndEndPoints.AddRange(MeshUtils.GenerateArcVertices(angleBetweenStartPointAndAxisX, 180,
                                                                     BorderRadius, direction, RoadNumCornerVertices));
            // This point is (0,-0.6), the lower corner at the start side. The second arc runs from
            // it around the origin back to the first point, closing the stadium shape.
            startAndEndPoints.Add(bottomEndBorderCornerPosition);
            startAndEndPoints.AddRange(MeshUtils.GenerateArcVertices(angleBetweenStartPointAndAxisX + 180,
                                                                     180, BorderRadius, Vector3.zero, RoadNumCornerVertices));

            MeshUtils.MetaMesh metaMesh = new MeshUtils.MetaMesh();
            MeshUtils.AddDashedContourTo(metaMesh, startAndEndPoints, true, BorderThick,
                                         PartLength, PartsSpace, ColorBorder, true);

            _meshFilterBorder.mesh = MeshUtils.CreateMeshFrom(metaMesh);
        }

        private void InitRoad(Vector3 direction, Vector3 directionNormalized)
        {
            MeshUtils.MetaMesh metaMesh = new MeshUtils.MetaMesh();
            // Pulling the start back and pushing the end forward by HalfThick makes the strip
            // cover the rounded caps. Direction (4,0) gives a strip from (-0.5,0) to (4.5,0).
            Vector3 halfThickVectorNormalized = -directionNormalized * HalfThick;
            Vector3 startRoadPosition = halfThickVectorNormalized;
            Vector3 endRoadPosition = direction + directionNormalized * HalfThick;

            MeshUtils.AddRoundedLineTo(metaMesh, startRoadPosition, endRoadPosition, Thick, ColorArea, RoadNumCornerVertices);

            _meshFilterRoad.mesh = MeshUtils.CreateMeshFrom(metaMesh);
        }
    }
}
