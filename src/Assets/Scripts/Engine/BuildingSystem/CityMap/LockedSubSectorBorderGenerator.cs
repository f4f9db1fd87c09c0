/*
 * Builds a single mesh of border strips around a set of locked sub-sectors. For each sector,
 * CreateMesh has AddVertex append four flat quads in the XZ plane, one along each edge and
 * BorderWidth wide. It then turns every four vertices into two triangles, assigns the mesh to
 * MeshFilter, and places the object just above the given depth, shifted on x and z by
 * MapObjectGeometry.GetHeightOffset. UVs run 0 to 1 across a strip and scale with TilingPerUnit
 * along its length, so the texture repeats with edge length.
 */
using System.Collections.Generic;
using Assets.LanraRa.Input.InputController;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using strange.extensions.mediation.impl;

using UnityEngine;

public class LockedSubSectorBorderGenerator : View
{
	public MeshFilter MeshFilter;
	/// <summary>
	/// Full width of each strip, centred on the sector edge with half of it on either side.
	/// </summary>
	public float BorderWidth = 0.2f;
	/// <summary>
	/// Texture repeats per unit of edge length. Example: a 5-unit edge with 4 gives v running from
	/// 0 to 20.
	/// </summary>
	public float TilingPerUnit = 4;

	/// <summary>
	/// Reused buffers, cleared at the start of each CreateMesh call. They receive 16 vertices and
	/// 16 UVs per sector.
	/// </summary>
	private readonly List<Vector3> _vertexes = new List<Vector3>();
	private readonly List<Vector2> _uv = new List<Vector2>();

    #region Injections
    [Inject]
    public SignalOnGroundTap jSignalOnGroundTap { get; set; }
	#endregion

	public void CreateMesh(List<LockedSubSectorView> sectors, float depth)
	{
		var border = new Mesh();
		
		_vertexes.Clear();
		_uv.Clear();
		
		foreach (var sector in sectors)
		{
			AddVertex(sector.Position.x, sector.Position.y, sector.SubSector.Width, sector.SubSector.Height);
		}
		// Four vertices and six indices per quad. Example: 2 sectors give 32 vertices, which is 8
		// quads and 48 indices.
		var triangles = new int[_vertexes.Count / 4 * 6];

		var count = 0;
		for (int idx = 0; idx < _vertexes.Count / 4 * 6; )
		{
			// Each quad is split into triangles (0,1,2) and (2,3,0), following the corner order
			// AddVertex writes.
			triangles[idx++] = count;
			triangles[idx++] = count + 1;
			triangles[idx++] = count + 2;
			triangles[idx++] = count + 2;
			triangles[idx++] = count + 3;
			triangles[idx++] = count;
			count += 4;
		}
		// Vertices are assigned before triangles because Unity rejects triangle indices beyond the
		// current vertex count.
		border.vertices = _vertexes.ToArray();
		border.uv = _uv.ToArray();
		border.triangles = triangles;
		border.RecalculateBounds();
		border.RecalculateNormals();
		border.name = "borderMesh";
		MeshFilter.mesh = border;
		
		const float heightOffset = 30;
		// The border sits 1.01 above the given depth. The x and z shift uses the same
		// GetHeightOffset call with 30 that LockedSubSectorView.UpdateDepth uses.
		var sectorDepth = depth + 1.01f;
		var positions = Vector3.zero;
		
		float heightOffsetValue = MapObjectGeometry.GetHeightOffset(sectorDepth, heightOffset);
		positions.x -= heightOffsetValue;
		positions.z -= heightOffsetValue;
		positions.y = sectorDepth;
		
		transform.localPosition = positions;
	}

	/// <summary>
	/// Appends four quads for one sector's outline: the left and right strips run along z, and the
	/// top and bottom strips run along x.
	/// </summary>
	private void AddVertex(float posX, float posY, float sizeX, float sizeY)
	{
		// Half the width, so each strip straddles its edge.
		var delta = BorderWidth/2;
		_vertexes.Add(new Vector3(posX - delta, 0, posY));
		_vertexes.Add(new Vector3(posX - delta, 0, posY + sizeY));
		_vertexes.Add(new Vector3(posX + delta, 0, posY + sizeY));
		_vertexes.Add(new Vector3(posX + delta, 0, posY));
		
		_uv.Add(new Vector2(0, 0));
		_uv.Add(new Vector2(0, sizeY * TilingPerUnit));
		_uv.Add(new Vector2(1, sizeY * TilingPerUnit));
		_uv.Add(new Vector2(1, 0));
		
		
		_vertexes.Add(new Vector3(posX + sizeX - delta, 0, posY));
		_vertexes.Add(new Vector3(posX + sizeX - delta, 0, posY + sizeY));
		_vertexes.Add(new Vector3(posX + sizeX + delta, 0, posY + sizeY));
		_vertexes.Add(new Vector3(posX + sizeX + delta, 0, posY));
		
		_uv.Add(new Vector2(0, 0));
		_uv.Add(new Vector2(0, sizeY * TilingPerUnit));
		_uv.Add(new Vector2(1, sizeY * TilingPerUnit));
		_uv.Add(new Vector2(1, 0));
		
		// The top and bottom strips span exactly posX to posX + sizeX, so their ends meet the
		// middle of the side strips without extending past them.
		_vertexes.Add(new Vector3(posX, 0, posY + sizeY - delta));
		_vertexes.Add(new Vector3(posX, 0, posY + sizeY + delta));
		_vertexes.Add(new Vector3(posX + sizeX, 0, posY + sizeY + delta));
		_vertexes.Add(new Vector3(posX + sizeX, 0, posY + sizeY - delta));
		
		_uv.Add(new Vector2(0, 0));
		_uv.Add(new Vector2(0, 1));
		_uv.Add(new Vector2(sizeX * TilingPerUnit, 1));
		_uv.Add(new Vector2(sizeX * TilingPerUnit, 0));
		
		_vertexes.Add(new Vector3(posX, 0, posY - delta));
		_vertexes.Add(new Vector3(posX, 0, posY + delta));
		_vertexes.Add(new Vector3(posX + sizeX, 0, posY + delta));
		_vertexes.Add(new Vector3(posX + sizeX, 0, posY - delta));
		
		_uv.Add(new Vector2(0, 0));
		_uv.Add(new Vector2(0, 1));
		_uv.Add(new Vector2(sizeX * TilingPerUnit, 1));
		_uv.Add(new Vector2(sizeX * TilingPerUnit, 0));
	}
}
