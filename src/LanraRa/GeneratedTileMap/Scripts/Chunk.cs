namespace Assets.LanraRa.GeneratedTileMap
{
    using System.Collections.Generic;
    using global::Assets.LanraRa.Utilities;
    using UnityEngine;

    /// <summary>
    /// One square part of a <see cref="TileMapMulti"/>: a flat mesh of tiles on the ground (x, z), each tile a quad that shows
    /// one cell (tileX, tileY) of the sprite sheet, or nothing while it holds a negative cell (the default of DefaultTileX/Y = -1).
    /// </summary>
    public class Chunk : MonoBehaviour
    {
        public int TilesInSpriteSheetX = 4;
        public int TilesInSpriteSheetY = 4;
        public int DefaultTileX = -1;
        public int DefaultTileY = -1;

        private int _tilesX;
        private int _tilesY;
        private int _tileWidth;
        private int _tileHeight;

        private int[] _tileXs;
        private int[] _tileYs;
        private Vector3[] _vertices;
        private Vector2[] _uvs;
        private Mesh _mesh;

        /// <summary> Builds the mesh of tilesX × tilesY tiles, all showing the default cell, drawn with the given material. </summary>
        public void CreatePlane(int tileWidth, int tileHeight, int tilesX, int tilesY, Material material)
        {
            _tileWidth = tileWidth;
            _tileHeight = tileHeight;
            _tilesX = tilesX;
            _tilesY = tilesY;

            // Each tile has its own 4 vertices and 6 indices, so one tile's UVs change without
            // touching its neighbours. For example, 8 × 8 tiles give 64 tiles, 256 vertices and
            // 384 indices. With Unity's default 16-bit index format, count * 4 must stay within
            // 65535.
            var count = tilesX * tilesY;
            _tileXs = new int[count];
            _tileYs = new int[count];
            _vertices = new Vector3[count * 4];
            _uvs = new Vector2[count * 4];
            var triangles = new int[count * 6];

            for (var i = 0; i < count; i++)
            {
                // SetQuad reads the cell from _tileXs/_tileYs, so the default cell must be stored
                // before the call.
                _tileXs[i] = DefaultTileX;
                _tileYs[i] = DefaultTileY;
                SetQuad(i);

                var v = i * 4;
                var t = i * 6;
                // Vertices go (x0,z0), (x1,z0), (x0,z1), (x1,z1). This winding makes both
                // triangles face up (+y), so they are seen from above.
                triangles[t] = v;
                triangles[t + 1] = v + 2;
                triangles[t + 2] = v + 1;
                triangles[t + 3] = v + 1;
                triangles[t + 4] = v + 2;
                triangles[t + 5] = v + 3;
            }

            _mesh = new Mesh();
            _mesh.name = gameObject.name;
            _mesh.vertices = _vertices;
            _mesh.uv = _uvs;
            _mesh.triangles = triangles;
            _mesh.RecalculateNormals();

            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null)
                meshFilter = gameObject.AddComponent<MeshFilter>();
            meshFilter.mesh = _mesh;

            var meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer == null)
                meshRenderer = gameObject.AddComponent<MeshRenderer>();
            meshRenderer.material = material;
        }

        /// <summary> Shows the cell (tileX, tileY) of the sprite sheet on the tile (x, y) of this chunk. </summary>
        public void UpdateGrid(int x, int y, int tileX, int tileY, int tilesPerChunkX)
        {
            // The index is row-major and must match the layout SetQuad uses, so tilesPerChunkX
            // should equal this chunk's tilesX. For example, with 16 per row, tile (3, 2) is index
            // 35. SetTile ignores out-of-range indices.
            SetTile(x + y * tilesPerChunkX, tileX, tileY);
            ApplyMesh();
        }

        /// <summary> Shows the cell (tileX, tileY) on each of the given tiles of this chunk. </summary>
        public void UpdateGrid(List<Vector2F> points, int tileX, int tileY, int tilesPerChunkX)
        {
            for (var i = 0; i < points.Count; i++)
                SetTile(points[i].intX + points[i].intY * tilesPerChunkX, tileX, tileY);
            ApplyMesh();
        }

        /// <summary> Shows on each given tile its own cell of the sprite sheet (tiles[i] = (tileX, tileY) of points[i]). </summary>
        public void UpdateGrid(List<Vector2F> points, List<Vector2F> tiles, int tilesPerChunkX)
        {
            // tiles is read at the same index as points, so it must hold at least as many entries.
            for (var i = 0; i < points.Count; i++)
                SetTile(points[i].intX + points[i].intY * tilesPerChunkX, tiles[i].intX, tiles[i].intY);
            ApplyMesh();
        }

        /// <summary> Puts every tile back to the default cell. </summary>
        public void ClearChank()
        {
            // Before CreatePlane there is no mesh or grid to reset.
            if (_tileXs == null)
                return;

            for (var i = 0; i < _tileXs.Length; i++)
                SetTile(i, DefaultTileX, DefaultTileY);
            ApplyMesh();
        }

        private void SetTile(int index, int tileX, int tileY)
        {
            // Indices off the chunk, or calls before CreatePlane, are silently ignored.
            if (_tileXs == null || index < 0 || index >= _tileXs.Length)
                return;

            _tileXs[index] = tileX;
            _tileYs[index] = tileY;
            SetQuad(index);
        }

        private void SetQuad(int index)
        {
            // This is the inverse of x + y * tilesX. For example, with 16 tiles per row, index 35
            // gives x 3, y 2.
            var x = index % _tilesX;
            var y = index / _tilesX;
            var v = index * 4;
            var tileX = _tileXs[index];
            var tileY = _tileYs[index];

            var x0 = x * _tileWidth;
            var z0 = y * _tileHeight;
            // The vertex count never changes, so a hidden tile keeps its 4 vertices but draws
            // nothing.
            if (tileX < 0 || tileY < 0)
            {
                // Nothing to show: the quad shrinks to a point.
                for (var i = 0; i < 4; i++)
                {
                    _vertices[v + i] = new Vector3(x0, 0, z0);
                    _uvs[v + i] = Vector2.zero;
                }
                return;
            }

            var x1 = x0 + _tileWidth;
            var z1 = z0 + _tileHeight;
            _vertices[v] = new Vector3(x0, 0, z0);
            _vertices[v + 1] = new Vector3(x1, 0, z0);
            _vertices[v + 2] = new Vector3(x0, 0, z1);
            _vertices[v + 3] = new Vector3(x1, 0, z1);

            // Valid cells are 0..TilesInSpriteSheet-1. For example, with a 4-wide sheet, tileX 1
            // maps to u 0.25 to 0.5, and tileY counts from the sheet's bottom (v = 0).
            var u0 = tileX / (float)TilesInSpriteSheetX;
            var u1 = (tileX + 1) / (float)TilesInSpriteSheetX;
            var v0 = tileY / (float)TilesInSpriteSheetY;
            var v1 = (tileY + 1) / (float)TilesInSpriteSheetY;
            _uvs[v] = new Vector2(u0, v0);
            _uvs[v + 1] = new Vector2(u1, v0);
            _uvs[v + 2] = new Vector2(u0, v1);
            _uvs[v + 3] = new Vector2(u1, v1);
        }

        private void ApplyMesh()
        {
            if (_mesh == null)
                return;

            _mesh.vertices = _vertices;
            _mesh.uv = _uvs;
            // Only positions and UVs change, so the triangles stay valid. Bounds must follow
            // collapsed or restored quads, and normals stay up because every vertex lies at y = 0.
            _mesh.RecalculateBounds();
        }
    }
}
