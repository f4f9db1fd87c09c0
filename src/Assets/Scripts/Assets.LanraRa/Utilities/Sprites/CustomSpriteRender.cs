/*
 * Draws a sprite through a MeshFilter and MeshRenderer. Assigning Sprite builds a mesh from the
 * sprite's own vertices, uv and triangles. Assigning NanoSprite uses the AtlasSprite's ready-made
 * Mesh and atlas texture instead. Both paths store the mesh in Mesh, give it to the MeshFilter as
 * its shared mesh, and set the material's main texture. isSharedMaterial chooses between the
 * renderer's shared material and its own instance, and on the atlas path a non-null CustomMaterial
 * takes priority over both.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	using UnityEngine;

	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class CustomSpriteRender : MonoBehaviour
	{
		public Mesh Mesh { get; protected set; }

		[SerializeField]
		private Sprite _sprite;

		[SerializeField]
		private AtlasSprite _nanoSprite;
		public Material CustomMaterial;

		public Sprite Sprite
		{
			get
			{
				return this._sprite;
			}

			set
			{
				this._sprite = value;
				if (this.CacheMonobehavior != null)
				{
					this.SetSpriteInternal(this._sprite);
				}
			}
		}

		public AtlasSprite NanoSprite
		{
			get
			{
				return this._nanoSprite;
			}

			set
			{
				this._nanoSprite = value;
				if (this.CacheMonobehavior != null)
				{
					// The value must be non-null, since its Atlas and Mesh are read.
					this.SetSpriteWithCustomMesh(this._nanoSprite.Atlas, this._nanoSprite.Mesh);
				}
			}
		}

		public void SetSpriteWithCustomMesh(Sprite sprite, Mesh mesh)
		{
			this._sprite = sprite;
			// Unity's Renderer.material gives this renderer its own material instance, while
			// sharedMaterial is the asset, so a texture change there shows on every renderer that
			// uses it.
			this.SetSpriteInternal(sprite, mesh, this.CacheMonobehavior.GetCacheComponent<MeshFilter>(), !this.isSharedMaterial ? this.CacheMonobehavior.CachedRender.material : this.CacheMonobehavior.CachedRender.sharedMaterial);
		}

		public void SetSpriteWithCustomMesh(Texture2D atlas, Mesh mesh)
		{
			// Cleared so that Sprite reads null while an atlas frame is shown.
			this._sprite = null;
			this.SetSpriteInternal(atlas, mesh, this.CacheMonobehavior.GetCacheComponent<MeshFilter>(), this.GetMaterial());
		}

		private CacheMonobehavior _cacheMonobehavior;

		public bool isSharedMaterial = true;

		protected virtual CacheMonobehavior CacheMonobehavior
		{
			get
			{
				return this._cacheMonobehavior ?? (this._cacheMonobehavior = new CacheMonobehavior(this));
			}
		}

		/// <summary>
		/// Only a serialized Sprite is applied at startup; a serialized NanoSprite is not.
		/// </summary>
		protected virtual void Awake()
		{
			if (this.Sprite != null)
			{
				this.SetSpriteInternal(this.Sprite);
			}
		}

		/// <summary>
		/// Sprite vertices are Vector2 and its triangles are ushort, so both are copied into the
		/// Vector3 and int arrays that Mesh takes. Vertices are assigned before triangles so that
		/// every index points at an existing vertex. RecalculateBounds gives the renderer the new
		/// extents.
		/// </summary>
		protected virtual void SetSpriteInternal(Sprite sprite)
		{
			var mesh = new Mesh();
			var vertices = new Vector3[sprite.vertices.Length];
			for (var i = 0; i < sprite.vertices.Length; i++)
			{
				vertices[i] = new Vector3(sprite.vertices[i].x, sprite.vertices[i].y, 0f);
			}

			mesh.vertices = vertices;
			mesh.uv = sprite.uv;

			var triangles = new int[sprite.triangles.Length];
			for (var i = 0; i < sprite.triangles.Length; i++)
			{
				triangles[i] = sprite.triangles[i];
			}

			mesh.triangles = triangles;
			mesh.RecalculateBounds();

			this.SetSpriteWithCustomMesh(sprite, mesh);
		}

		protected virtual void SetSpriteInternal(Sprite sprite, Mesh mesh, MeshFilter filter, Material material)
		{
			this.Mesh = mesh;
			filter.sharedMesh = mesh;
			material.mainTexture = sprite.texture;
		}

		protected virtual void SetSpriteInternal(Texture2D atals, Mesh mesh, MeshFilter filter, Material material)
		{
			this.Mesh = mesh;
			filter.sharedMesh = mesh;
			material.mainTexture = atals;
		}

		/// <summary>
		/// Returns CustomMaterial when set, and otherwise the same shared-or-instance choice as the
		/// Sprite path.
		/// </summary>
		protected Material GetMaterial()
		{
			if (this.CustomMaterial != null)
			{
				return this.CustomMaterial;
			}

			return !this.isSharedMaterial ? this.CacheMonobehavior.CachedRender.material : this.CacheMonobehavior.CachedRender.sharedMaterial;
		}
	}
}
