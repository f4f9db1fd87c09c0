/*
 * Draws a marker and a line from a happiness-producing building to the nearest node of the
 * happiness road graph. ShowConnections clears the pooled point and line items and asks
 * FindBuildingGraphConnector for one connecting segment. It then places a point object at the node
 * and sets a LineRenderer from the node to the adjacent tile toward the building. The search first
 * checks the midpoint tile just outside each side of the building, then walks the full ring of
 * tiles around it, skipping the corners. HideConnections clears both pools, and Awake must run
 * first because it fills the containers with their prefabs.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using strange.extensions.mediation.impl;
using UnityEngine;
using AllaVex.GameLogic.LevelLimitSystem.API;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Core;
using AllaVex.GameLogic.TrafficSystem;


namespace AllaVex.Engine.BuildingSystem.MapObjects.Happines
{
    public class HappinesConnectorsController : View, IHappinesConnectorsController
    {
        [SerializeField] private GameObjectPullable _lineRendererPrefab;
        [SerializeField] private GameObjectPullable _pointPrefab;
        [SerializeField] private ItemContainer _linesContainer;
        [SerializeField] private ItemContainer _pointsContainer;

        private readonly AGraphPathFinder _pathFinder = new ShortestPathFinder();
        private readonly Vector3 _heightOffset = new Vector3(0f, 0.1f, 0f);
        /// <summary>
        /// Step from a found node one tile back toward the building, indexed by side: 0 bottom, 1
        /// right, 2 top, 3 left. Both search loops in FindBuildingGraphConnector use the same side
        /// order.
        /// </summary>
        private readonly Vector2F[] _buildConnectOffset = { 
            new Vector2F(0f, 1f),
            new Vector2F(-1f, 0f),
            new Vector2F(0f, -1f),
            new Vector2F(1f, 0f) 
        };
        /// <summary>
        /// Walking direction for each side of the ring search: +X along the bottom, +Y up the
        /// right, -X along the top, -Y down the left, so the four sides form one counter-clockwise
        /// loop.
        /// </summary>
        private readonly Vector2F[] _roadSearchOffset = { 
            new Vector2F(1f, 0f),
            new Vector2F(0f, 1f),
            new Vector2F(-1f, 0f),
            new Vector2F(0f, -1f)
        };

        [Inject] public IHappinesRoadsGrpah HappinesRoadsGrpah { get; set; }

        [Inject] public IGameManager GameManager { get; set; }

        protected override void Awake ()
        {
            base.Awake();
            _linesContainer.InstaniteContainer(_lineRendererPrefab);
            _pointsContainer.InstaniteContainer((_pointPrefab));
        }


        public void ShowConnections(IBuildingProduceHappiness target)
        {
            // Buildings not connected to the general road return here, before the containers are
            // cleared, so items drawn by an earlier call are left as they were.
            if (!target.IsConnectedToGeneralRoad)
            {
                return;
            }

            _linesContainer.ClearCurrentItems();
            _pointsContainer.ClearCurrentItems();

            List<LinePositions> lines = new List<LinePositions>();
            List<LinePositions> linesToConnect = new List<LinePositions>();

            Vector3[] positions = {Vector3.zero, Vector3.zero};
            RoadGraphNode node;
            // The connector search returns at most one segment, so the loop below draws at most
            // one point and one line.
            var lineTarget = FindBuildingGraphConnector(target, out node);
            if (lineTarget != null)
            {
                linesToConnect.Add(lineTarget);
            }

            // Map coordinates address tile corners; adding half a tile on X and Z puts the point
            // and line ends at tile centres. Map X becomes world x and map Y becomes world z.
            Vector3 centerOffset = new Vector3(0.5f, 0f, 0.5f);
            for (int i = 0; i < linesToConnect.Count; i++)
            {
                LinePositions line = linesToConnect[i];
                var lineRendererPointObject = (GameObjectPullable) _pointsContainer.AddItem();
                lineRendererPointObject.transform.position = line.A + _heightOffset + centerOffset;
                lineRendererPointObject.transform.localScale = _pointPrefab.transform.localScale;
                
                var lineRenderObject = (GameObjectPullable) _linesContainer.AddItem();
                var lineRenderer = lineRenderObject.GetComponent<LineRenderer>();

                
                positions [0] = line.A + _heightOffset + centerOffset;
                positions [1] = line.B + _heightOffset + centerOffset;
                lineRenderer.SetPositions(positions);
                
            }
        }

        public void HideConnections()
        {
            _linesContainer.ClearCurrentItems();
            _pointsContainer.ClearCurrentItems();
        }

        /// <summary>
        /// Returns null when no tile touching the building is a graph node; node receives the
        /// matched graph node or stays null.
        /// </summary>
        private LinePositions FindBuildingGraphConnector(IMapObject building, out RoadGraphNode node)
        {  
            node = null;
            var position = new LinePositions();
            // Tile diagonally below-left of the building's corner and the origin of both searches:
            // a building at (10,20) with Dimensions (2,3) gives (9,19).
            Vector2F startPosition = building.MapPosition - new Vector2F(1,1);
            
            Vector2F[] buildingAroundOffset =
            {
                new Vector2F(building.Dimensions.X * 0.5f, 0f),
                new Vector2F(building.Dimensions.X + 1f, building.Dimensions.Y * 0.5f),
                new Vector2F(building.Dimensions.X * 0.5f, building.Dimensions.Y + 1f),
                new Vector2F(0f, building.Dimensions.Y * 0.5f)
            };

            //try to find direct connection near building
            for (int i = 0; i < 4; i++)
            {
                // Ceil rounds half-tile midpoints up; for the example building the four checked
                // tiles are (10,19), (12,21), (10,23) and (9,21), and a hit at (10,19) gives B =
                // (10,20), a tile of the building itself.
                var result = startPosition + buildingAroundOffset[i];
                result.X = Mathf.Ceil(result.X);
                result.Y = Mathf.Ceil(result.Y);

                var checkNode = GraphUtils.IsPointOnNode(HappinesRoadsGrpah, result);
                if (checkNode != null)
                {
                    node = checkNode;
                    position.A = new Vector3(result.X, 0, result.Y);
                    var additional = result + _buildConnectOffset[i];
                    position.B = new Vector3(additional.X, 0, additional.Y);
                    
                    return position;
                }
            }
            
            float buildingLength = building.Dimensions.X;
            
            //try to find closest connection from all building sides
            for (int i = 0; i < 4; i++)
            {
                // Each side first steps off the previous corner, then checks buildingLength tiles.
                // For the example building the ring visits (10,19), (11,19), then (12,20) to
                // (12,22), (11,23), (10,23) and (9,22) to (9,20), ending back at (9,19).
                startPosition += _roadSearchOffset[i];
                buildingLength = i % 2 == 0 ? building.Dimensions.X : building.Dimensions.Y;
                
                for (int j = 0; j < buildingLength; j++)
                {
                    var checkNode = GraphUtils.IsPointOnNode(HappinesRoadsGrpah, startPosition);
                    if (checkNode != null)
                    {
                        node = checkNode;
                        position.A = new Vector3(startPosition.X, 0, startPosition.Y);
                        var additional = startPosition + _buildConnectOffset[i];
                        position.B = new Vector3(additional.X, 0, additional.Y);
                        
                        return position;
                    }
                    
                    startPosition += _roadSearchOffset[i];
                }
                
            }
            

            
            return null;
        }

        /// <summary>
        /// Segment in map coordinates before the height and centre offsets are added: A is the
        /// graph node and B the neighbouring tile toward the building.
        /// </summary>
        class LinePositions
        {
            public Vector3 A;
            public Vector3 B;
            
            protected bool Equals(LinePositions other)
            {
                return (A.Equals(other.A) && B.Equals(other.B)) 
                       || (A.Equals(other.B) && B.Equals(other.A));
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return (A.GetHashCode() * 397) ^ B.GetHashCode();
                }
            }
        }

    }
}
