/*
 * Draws the ground grid for one business sector's city map as a TileMapMulti component and keeps
 * it in step with map signals. Init subscribes to cell changes, full clears, building placement
 * and visibility changes. Every handler except the visibility one first checks that the signal's
 * map is this sector's map. The tile map is created lazily on the first cell update or redraw and
 * rebuilt whenever the map size no longer matches. UpdateFields copies the inspector settings and
 * the grid size before each Start.
 */
using System.Collections.Generic;
using Assets.LanraRa.GeneratedTileMap;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.CityMap.Controllers.Signals;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class GridDrawer : View
{
    public Texture2D Texture;
    public Shader Shader;
    public int TilesPerChunkX = 20;
    public int TilesPerChunkY = 20;
    public int TileWidth = 1;
    public int TileHeight = 1;
    public int TilesInSpriteSheetX = 4;
    public int TilesInSpriteSheetY = 4;

    [Inject]
    public IGameManager GameManager { get; set; }

    [Inject]
    public SignalOnMapCellChanged OnMapCellChangedSignal { get; set; }
    [Inject]
    public SignalOnMapCellsChanged OnMapCellsChangedSignal { get; set; }

    [Inject]
    public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }

    [Inject]
    public SignalOnFullClearMap SignalOnFullClearMap { get; set; }

    [Inject]
    public SignalOnBuildingSettingOnMap jSignalOnBuildingSettingOnMap { get; set; }

    private bool _isMapGridCreated = false;
    private TileMapMulti _tilemap;

    [SerializeField]
    private BusinessSectorsTypes _sectorType;
    private Id<IBusinessSector> _sectorId;

    public Id<IBusinessSector> SectorID
    {
        // The sector id is built once from the serialized enum's integer value and then cached.
        get { return _sectorId ?? (_sectorId = new Id<IBusinessSector>((int)_sectorType)); }
    }

    /// <summary>
    /// Fetched from GameManager on every access, so each comparison uses the current map for
    /// SectorID.
    /// </summary>
    private ICityMap CityMapModel { get { return GameManager.GetMap(SectorID); } } 

    protected override void Awake()
    {
        base.Awake();

        // Each GridDrawer overwrites the static Instance in Awake, so it refers to the one that
        // woke last.
        Instance = this;
    }

    private void OnMapCellChanged(int x, int y, CellTileType cellTileType, ObjectFromSignal<ICityMap> cityMap)
    {
        if (CityMapModel == cityMap.value)
        {
            // Rebuilds when the grid does not exist yet or its tile counts differ from the map
            // size, for example a 20x20 grid after the map grows to 30x20.
            if (!_isMapGridCreated || _tilemap.TilesPerGridX != cityMap.value.MapSize.Width || _tilemap.TilesPerGridY != cityMap.value.MapSize.Height)
            {
                CreateMapGrid();
            }

            // Free and MinePlace pass the same values to UpdateGrid and Closed passes 1,0; any
            // other cell type changes nothing.
            switch (cellTileType)
            {
                case CellTileType.Free:
                    _tilemap.UpdateGrid(x, y, 0, 0);
                    break;
                case CellTileType.Closed:
                    _tilemap.UpdateGrid(x, y, 1, 0);
                    break;
                case CellTileType.MinePlace:
                    _tilemap.UpdateGrid(x, y, 0, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Works like OnMapCellChanged but updates the whole area between the two positions in one
    /// call.
    /// </summary>
    private void OnMapCellsChanged(Vector2F startPosition, Vector2F endPosition, CellTileType cellTileType, ObjectFromSignal<ICityMap> cityMap)
    {
        if (CityMapModel == cityMap.value)
        {
            if (!_isMapGridCreated || _tilemap.TilesPerGridX != cityMap.value.MapSize.Width || _tilemap.TilesPerGridY != cityMap.value.MapSize.Height)
            {
                CreateMapGrid();
            }

            switch (cellTileType)
            {
                case CellTileType.Free:
                    _tilemap.UpdateGrid(startPosition, endPosition, 0, 0);
                    break;
                case CellTileType.Closed:
                    _tilemap.UpdateGrid(startPosition, endPosition, 1, 0);
                    break;
                case CellTileType.MinePlace:
                    _tilemap.UpdateGrid(startPosition, endPosition, 0, 0);
                    break;
            }
        }
    }

    [PostConstruct]
    public void Init()
    {
        OnMapCellChangedSignal.AddListener(OnMapCellChanged);
        OnMapCellsChangedSignal.AddListener(OnMapCellsChanged);
        jSignalOnConstructControllerChangeState.AddListener(OnGroundGridVisibilityChanged);
        SignalOnFullClearMap.AddListener(ClearGrid);
        jSignalOnBuildingSettingOnMap.AddListener(RedrawGrid);
    }

    private void OnGroundGridVisibilityChanged(bool obj)
    {
        // Shows the whole grid object when the state is true and hides it when the state is false.
        gameObject.SetActive(obj);
    }

    public static GridDrawer Instance { get; set; }

    public void CreateMapGrid()
    {
        if (!_isMapGridCreated)
        {
            _isMapGridCreated = true;
            _tilemap = gameObject.AddComponent<TileMapMulti>();
            UpdateFields();
            _tilemap.Start();
            // A newly created grid starts hidden until the visibility signal turns it on.
            gameObject.SetActive(false);
        }
        else
        {
            // Existing chunks are removed before Start builds them again with the new settings.
            _tilemap.ClearChunks();

            UpdateFields();
            _tilemap.Start();
        }
    }

    public void UpdateFields()
    {
        // Grid size comes from CityGrid, so the map for SectorID must be available when this runs.
        int mapX = CityMapModel.CityGrid.Width;
        int mapY = CityMapModel.CityGrid.Height;

        _tilemap.TilesPerChunkX = TilesPerChunkX;
        _tilemap.TilesPerChunkY = TilesPerChunkY;
        _tilemap.TileWidth = TileWidth;
        _tilemap.TileHeight = TileHeight;
        _tilemap.TilesInSpriteSheetX = TilesInSpriteSheetX;
        _tilemap.TilesInSpriteSheetY = TilesInSpriteSheetY;
        _tilemap.Texture = Texture;
        _tilemap.Shader = Shader;
        _tilemap.TilesPerGridX = mapX;
        _tilemap.TilesPerGridY = mapY;
    }

    public void RedrawGrid(ICityMap map)
    {
        if (CityMapModel == map)
        {
            CreateMapGrid();

            var cells = new List<Vector2F>();
            var values = new List<Vector2F>();

            // Builds parallel lists with one entry per cell: a cell with a non-null Value gets 1,0
            // and every other cell gets 0,0, so a 2x3 grid gives six pairs.
            for (var x = 0; x < CityMapModel.CityGrid.CityGridCells.Count; x++)
            {
                for (var y = 0; y < CityMapModel.CityGrid.CityGridCells[x].Count; y++)
                {
                    cells.Add(new Vector2F(x, y));
                    if (CityMapModel.CityGrid[x][y].Value != null)
                    {
                        values.Add(new Vector2F(1, 0));
                    }
                    else
                    {
                        values.Add(new Vector2F(0, 0));
                    }
                }
            }

            _tilemap.UpdateGrid(cells, values);
        }
    }

    public void ClearGrid(ICityMap map)
    {
        if (CityMapModel == map)
        {
            // There is nothing to clear before the grid has been created.
            if (!_isMapGridCreated) return;
            _tilemap.ClearGrid();
        }
    }
}
