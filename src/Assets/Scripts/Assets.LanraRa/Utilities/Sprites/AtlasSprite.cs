using System;
using UnityEngine;

/// <summary>
/// A sprite packed tightly into an atlas: the atlas texture, the mesh that cuts the sprite out of it
/// (its vertices and uv), and, when the sprite needs its own shader, the material to draw it with.
/// Drawn by CustomSpriteRender (NanoSprite) and TightPackedImage (Image); the frames of a SpriteAnimator.
/// </summary>
[Serializable]
public class AtlasSprite
{
	public Texture2D Atlas;

	public Mesh Mesh;

	public Material Material;
}
