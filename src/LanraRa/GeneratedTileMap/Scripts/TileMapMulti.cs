/*
 * Builds a flat grid of child chunk objects that together cover TilesPerGridX by TilesPerGridY
 * tiles, each chunk building its own plane mesh from a textured material. The UpdateGrid overloads
 * turn grid coordinates into a chunk coordinate plus a tile position inside that chunk. The bulk
 * overloads group tiles by chunk so each chunk gets one call, then forward to Chunk. Start has to
 * run before any update or ClearGrid, since they all read the chunk list it fills. ClearChunks
 * destroys the chunk objects and resets the guard flag, so the next Start builds the grid again.
 */
namespace Assets.LanraRa.GeneratedTileMap
{
    using System.Collections.Generic;
    using global::Assets.LanraRa.Utilities;
    using UnityEngine;
 
    public class TileMapMulti : MonoBehaviour
    {
        public int TilesPerChunkX = 20;
        public int TilesPerChunkY = 20;
        public int TileWidth = 1;
        public int TileHeight = 1;
 
        public int TilesPerGridX = 100;
        public int TilesPerGridY = 100;
 
        /// <summary>
        /// Chunk counts per axis, set in Start by rounding up so a partial last chunk still covers
        /// the leftover tiles.
        /// </summary>
        private int _chunksPerGridX;
        private int _chunksPerGridY;
 
        public int TilesInSpriteSheetX = 4;
        public int TilesInSpriteSheetY = 4;
 
        public Texture2D Texture;
 
        public Shader Shader;
 
        /// <summary>
        /// Chunks in row order at index x + y * _chunksPerGridX; null before Start and after
        /// ClearChunks.
        /// </summary>
        private List<Chunk> _chunks;
 
        /// <summary>
        /// Destroys every chunk object, drops the list and clears _startedOnce, so Start has to run
        /// again before the update or clear methods are used.
        /// </summary>
        public void ClearChunks()
        {
            for (int i = 0; i < _chunks.Count; i++)
            {
                Destroy(_chunks[i].gameObject);
            }
 
            _chunks.Clear();
            _chunks = null;
            _startedOnce = false;
        }
 
        /// <summary>
        /// Makes Start idempotent, so a second call doesn't build a duplicate set of chunks unless
        /// ClearChunks reset it first.
        /// </summary>
        private bool _startedOnce;
    
        public void Start()
        {
            if (_startedOnce == true)
            {
                return;
            }
            _startedOnce = true;

            // Example: 100 tiles at 20 per chunk gives 5 chunks, while 105 tiles gives 5.25,
            // rounded up to 6.
            _chunksPerGridX = Mathf.CeilToInt(TilesPerGridX / (float)TilesPerChunkX);
            _chunksPerGridY = Mathf.CeilToInt(TilesPerGridY / (float)TilesPerChunkY);
            // The list is sized and filled with nulls up front, so SaveChunk can assign by index
            // even though the loops visit columns before rows.
            _chunks = new List<Chunk>(new Chunk[_chunksPerGridX * _chunksPerGridY]);
        
            for (int xIter = 0; xIter < _chunksPerGridX; xIter++)
            {
                for (int yIter = 0; yIter < _chunksPerGridY; yIter++)
                {
                    GameObject ch = new GameObject("part_" + xIter + "_" + yIter);
                
                    ch.AddComponent<MeshFilter>();
                    MeshRenderer r = ch.AddComponent<MeshRenderer>();
                
                    // The renderer's material uses the same shader but gets no texture here; the
                    // textured material built below is the one passed to CreatePlane.
                    r.material = new Material(Shader);
                
                    Chunk c = ch.AddComponent<Chunk>();
                    c.TilesInSpriteSheetX = TilesInSpriteSheetX;
                    c.TilesInSpriteSheetY = TilesInSpriteSheetY;
                    c.DefaultTileX = -1;
                    c.DefaultTileY = -1;
                
                    Material mat = new Material(Shader);
                
                    mat.SetTexture("_MainTex", Texture);
                
                    ch.transform.SetParent(transform);
                
                    // Grid Y maps to local Z. Example: chunk (2,1) with 20 tiles per side and tile
                    // size 1 sits at local (40, 0, 20).
                    ch.transform.localPosition = new Vector3(xIter * TilesPerChunkX * TileHeight, 0, yIter * TilesPerChunkY * TileWidth);
                
                    // The chunk is stored before CreatePlane, at its row-major slot.
                    SaveChunk(c, xIter, yIter);
                
                    c.CreatePlane(TileWidth, TileHeight, TilesPerChunkX, TilesPerChunkY, mat);
                }
            }
        }

        private void SaveChunk(Chunk chunk, int x, int y)
        {
            // Example: with 5 chunks per row, chunk (2,1) goes to index 2 + 1 * 5 = 7.
            int index = x + y * _chunksPerGridX;
        
            _chunks[index] = chunk;
        }
    
        private Chunk GetChunk(int x, int y)
        {
            int index = x + y * _chunksPerGridX;
            // Only an index past the end of the list yields null; the bulk overloads use this to
            // skip tiles outside the grid.
            return index >= _chunks.Count ? null : _chunks[index];
        }
    
        /// <summary>
        /// Example: with 20 tiles per chunk, grid (45,7) lands in chunk (2,0) at tile (5,7). The
        /// looked-up chunk is used without a null check, so the coordinates must fall in an
        /// existing chunk.
        /// </summary>
        public void UpdateGrid(int gridX, int gridY, int tileX, int tileY)
        {
            //find chunk
            int chunkX = gridX / TilesPerChunkX;
            int chunkY = gridY / TilesPerChunkY;
        
            //grid pos in chunk
            int tileInChunkX = gridX % TilesPerChunkX;
            int tileInChunkY = gridY % TilesPerChunkY;
        
            Chunk chunk = GetChunk(chunkX, chunkY);
            chunk.UpdateGrid(tileInChunkX, tileInChunkY, tileX, tileY, TilesPerChunkX);
        }

        /// <summary>
        /// Covers the rectangle from start (inclusive) to end (exclusive) using the integer parts
        /// of the positions. It yields no tiles when end is not past start.
        /// </summary>
        public void UpdateGrid(Vector2F startPosition, Vector2F endPosition, int tileX, int tileY)
        {
            Dictionary<Chunk, List<Vector2F>> chunksDic = new Dictionary<Chunk, List<Vector2F>>();
            for (int x = startPosition.intX; x < endPosition.intX; x++)
            {
                for (int y = startPosition.intY; y < endPosition.intY; y++)
                {
                    //find chunk
                    int chunkX = x / TilesPerChunkX;
                    int chunkY = y / TilesPerChunkY;
                
                    //grid pos in chunk
                    int tileInChunkX = x % TilesPerChunkX;
                    int tileInChunkY = y % TilesPerChunkY;
                
                    Chunk chunk = GetChunk(chunkX, chunkY);
                    if (chunk == null)
                    {
                        continue;
                    }
                    // Collecting in-chunk positions per chunk means each touched chunk is updated
                    // once rather than once per tile.
                    if (chunksDic.ContainsKey(chunk))
                    {
                        chunksDic[chunk].Add(new Vector2F(tileInChunkX, tileInChunkY));
                    }
                    else
                    {
                        chunksDic.Add(chunk, new List<Vector2F>{ new Vector2F(tileInChunkX, tileInChunkY)});
                    }
                }
            }

            foreach (KeyValuePair<Chunk,List<Vector2F>> chunkPair in chunksDic)
            {
                chunkPair.Key.UpdateGrid(chunkPair.Value, tileX, tileY, TilesPerChunkX);
            }
        }

        /// <summary>
        /// points and colors are parallel lists: colors[i] belongs to points[i], so colors needs at
        /// least as many entries as points.
        /// </summary>
        public void UpdateGrid(List<Vector2F> points, List<Vector2F> colors)
        {
            Dictionary<Chunk, List<Vector2F>> chunksDic = new Dictionary<Chunk, List<Vector2F>>();
            // Keyed by the same chunks as chunksDic and filled in the same order, so each chunk's
            // colour list lines up with its position list.
            Dictionary<Chunk, List<Vector2F>> ColorsChunkLists = new Dictionary<Chunk, List<Vector2F>>();
            for (int i = 0; i < points.Count; i++)
            {
                //find chunk
                int chunkX = points[i].intX / TilesPerChunkX;
                int chunkY = points[i].intY / TilesPerChunkY;
                
                //grid pos in chunk
                int tileInChunkX = points[i].intX % TilesPerChunkX;
                int tileInChunkY = points[i].intY % TilesPerChunkY;
                
                Chunk chunk = GetChunk(chunkX, chunkY);
                if (chunk == null)
                {
                    continue;
                }
                if (chunksDic.ContainsKey(chunk))
                {
                    chunksDic[chunk].Add(new Vector2F(tileInChunkX, tileInChunkY));
                    ColorsChunkLists[chunk].Add(colors[i]);
                }
                else
                {
                    chunksDic.Add(chunk, new List<Vector2F>{ new Vector2F(tileInChunkX, tileInChunkY)});
                    ColorsChunkLists.Add(chunk, new List<Vector2F> { colors[i] });
                }
            }

            foreach (KeyValuePair<Chunk,List<Vector2F>> chunkPair in chunksDic)
            {
                chunkPair.Key.UpdateGrid(chunkPair.Value, ColorsChunkLists[chunkPair.Key], TilesPerChunkX);
            }
        }

        /// <summary>
        /// Calls ClearChank on each chunk in the list; unlike ClearChunks, it does not destroy the
        /// chunk objects.
        /// </summary>
        public void ClearGrid()
        {
            for (int i = 0; i < _chunks.Count; i++)
            {
                _chunks[i].ClearChank();
            }
        }
    }
}
