using System;
using System.Collections.Generic;
using AllaVex.GameLogic.TrafficSystem.Road;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The ground mesh of a road tile: the mesh of the tile's shape (<see cref="RoadTileType"/>) with its markings
    /// (<see cref="RoadMarkingsType"/>), out of the meshes set on the prefab. RoadMapObjectView sets the material
    /// of its state on <see cref="Renderer"/>.
    /// </summary>
    public class RoadTileView : MonoBehaviour
    {
        [Serializable]
        public class RoadTileMesh
        {
            public RoadTileType TileType;
            public RoadMarkingsType Markings;
            public Mesh Mesh;
        }

        [SerializeField]
        private Renderer _renderer;
        [SerializeField]
        private MeshFilter _meshFilter;
        [SerializeField]
        private List<RoadTileMesh> _tileMeshes = new List<RoadTileMesh>();

        public Renderer Renderer
        {
            get { return _renderer != null ? _renderer : (_renderer = GetComponent<Renderer>()); }
        }

        public MeshFilter MeshFilter
        {
            get { return _meshFilter != null ? _meshFilter : (_meshFilter = GetComponent<MeshFilter>()); }
        }

        public void UpdateRoadTile(RoadMapObjectView road)
        {
            var mesh = GetTileMesh(road.RoadTileType, road.RoadMarkingsType);
            if (mesh != null && MeshFilter != null)
            {
                MeshFilter.sharedMesh = mesh;
            }
        }

        /// <summary>The mesh of the shape with these markings; else the plain mesh of the shape; else any mesh of the shape.</summary>
        private Mesh GetTileMesh(RoadTileType tileType, RoadMarkingsType markings)
        {
            RoadTileMesh plain = null;
            RoadTileMesh any = null;
            foreach (var tileMesh in _tileMeshes)
            {
                if (tileMesh == null || tileMesh.TileType != tileType)
                    continue;

                if (tileMesh.Markings == markings)
                    return tileMesh.Mesh;

                if (tileMesh.Markings == RoadMarkingsType.NoMarkings && plain == null)
                    plain = tileMesh;

                if (any == null)
                    any = tileMesh;
            }

            if (plain != null)
                return plain.Mesh;

            return any != null ? any.Mesh : null;
        }
    }
}
