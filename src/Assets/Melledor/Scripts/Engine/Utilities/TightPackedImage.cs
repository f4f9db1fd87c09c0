/*
 * A RawImage that draws an AtlasSprite's own mesh instead of a plain quad. OnPopulateMesh copies
 * the mesh's uv and triangles as they are. It rescales the vertex positions from the mesh bounds
 * into a box sized from the RectTransform. Then it shifts them down so the lowest vertex sits at
 * the rect's bottom. The box size comes from the uv aspect, optionally capped by IsSmartScale or
 * replaced by an aspect-preserving fit. RealWidth and RealHeight report the size that was drawn,
 * and without a mesh the plain RawImage drawing is used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.Utilities
{
    public partial class TightPackedImage : RawImage
    {
        /// <summary>
        /// When set, a uv height-to-width ratio above MaxImageHeight is capped and the drawn width
        /// shrinks to match.
        /// </summary>
        public bool IsSmartScale;

        #region Private Fields

        private AtlasSprite _image;
        #endregion

        [SerializeField]
        public float MaxImageHeight = 0.7f;
        /// <summary>
        /// Atlas and Mesh are wrapped into Image only in Awake, and only when both are assigned.
        /// </summary>
        public Texture2D Atlas;
        public Mesh Mesh;

        /// <summary>
        /// Is the image will hold the scales and strikes the inner rectangle of image container? (while it's keep scale ratio).
        /// </summary>
        public bool IsPreserveAspect;

        /// <summary>
        /// Image to display.
        /// </summary>
        public AtlasSprite Image
        {
            get { return _image; }

            set
            {
                _image = value;
                // This setter also switches the RawImage texture to the sprite's atlas, or to none
                // when the value is null.
                texture = Image != null ? Image.Atlas : null;
            }
        }

        /// <summary>
        /// Actual rendered height.
        /// </summary>
        public float RealHeight
        {
            get;
            private set;
        }

        /// <summary>
        /// Actual rendered width
        /// </summary>
        public float RealWidth
        {
            get;

            private set;
        }

        protected override void Awake()
        {
            base.Awake();
            if (Atlas != null && Mesh != null)
            {
                // Changing Atlas or Mesh after Awake does not rebuild Image.
                Image = new AtlasSprite { Atlas = Atlas, Mesh = Mesh };
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (Image != null && Image.Mesh != null)
            {
                Mesh mesh = Image.Mesh;

                Vector2 meshMin;
                Vector2 meshMax;

                GetRect(mesh.vertices, out meshMin, out meshMax);

                Vector2 uvMin;
                Vector2 uvMax;

                GetRect(mesh.uv, out uvMin, out uvMax);

                float uvWidth = uvMax.x - uvMin.x;
                float uvHeight = uvMax.y - uvMin.y;
                // These two values are reciprocals. A uv box of 0.5 by 0.25 gives uvRatio 0.5 and
                // imgResolution 2.
                float uvRatio = uvHeight / uvWidth;

                float imgResolution = uvWidth / uvHeight;
                float realResolution = 0;
                // A zero-height rect leaves realResolution at 0, so the aspect-preserving fit
                // takes the width branch whenever imgResolution is positive.
                if (rectTransform.rect.height != 0)
                {
                    realResolution = rectTransform.rect.width / rectTransform.rect.height;
                }

                float uvHeightToDraw = 1f;

                // imgHeight in 0..1
                if (IsSmartScale && uvRatio > MaxImageHeight)
                {
                    // For example, with uvRatio 0.9 and MaxImageHeight 0.7, uvHeightToDraw becomes
                    // 0.8 and uvRatio is capped at 0.7.
                    uvHeightToDraw = 1 - (uvRatio - MaxImageHeight);

                    uvRatio = MaxImageHeight;
                }

                // These are half-extents. A 200 by 100 rect with uvRatio 0.5 gives heightToDraw 25
                // and widthToDraw 100.
                float heightToDraw = rectTransform.rect.height / 2 * uvRatio;
                float widthToDraw = rectTransform.rect.width / 2 * uvHeightToDraw;

                if (IsPreserveAspect)
                {
                    // This fit replaces both half-extents. With imgResolution 2 and a 200 by 100
                    // rect (realResolution 2), the else branch runs and gives a height of 50 and a
                    // width of 100.
                    if (imgResolution > realResolution)
                    {
                        widthToDraw = rectTransform.rect.width / 2;
                        heightToDraw = widthToDraw / imgResolution;
                    }
                    else
                    {
                        heightToDraw = rectTransform.rect.height / 2;
                        widthToDraw = heightToDraw * imgResolution;
                    }
                }

                // The half-extents are doubled to report the full drawn size.
                RealHeight = heightToDraw * 2;
                RealWidth = widthToDraw * 2;

                Vector2 meshDrawMin = new Vector2(-widthToDraw, -heightToDraw);
                Vector2 meshDrawMax = new Vector2(widthToDraw, heightToDraw);
                Color32 color32 = color;

                toFill.Clear();


                List<float> xPositions = new List<float>();
                List<float> yPositions = new List<float>();

                for (int i = 0; i < mesh.vertices.Length; i++)
                {
                    Vector3 curPosition = mesh.vertices[i];

                    // Each coordinate is mapped linearly from the mesh bounds to the draw box,
                    // which keeps the vertices' relative layout.
                    var newX = GetNewPosition(curPosition.x, meshMin.x, meshMax.x, meshDrawMin.x, meshDrawMax.x); 
                    var newY = GetNewPosition(curPosition.y, meshMin.y, meshMax.y, meshDrawMin.y, meshDrawMax.y);
                    xPositions.Add(newX);
                    yPositions.Add(newY);
                }

                // This offset moves the lowest vertex to -height/2, which is the rect's bottom
                // edge when the pivot is centred. X is not shifted, so the image stays centred
                // horizontally.
                var yDiffFromMinToZero = -rectTransform.rect.height/2 - yPositions.Min();     

                for (var y = 0; y < yPositions.Count; y++)
                {
                    yPositions[y] += yDiffFromMinToZero;                     
                    // Vertices are added in mesh order with their matching uv, so the mesh's
                    // triangle indices remain valid.
                    toFill.AddVert(new Vector3(xPositions[y],yPositions[y],0), color32, mesh.uv[y]);
                }         
                        
                // The triangle array holds consecutive index triples.
                for (int j = 0; j < mesh.triangles.Length; j += 3)
                {
                    toFill.AddTriangle(mesh.triangles[j], mesh.triangles[j + 1], mesh.triangles[j + 2]);
                }
            }
            else
            {
                // With no sprite mesh, the standard RawImage quad is drawn.
                base.OnPopulateMesh(toFill);
            }
        }

        /// <summary>
        /// The bounding rectangle of the points (the mesh's vertices or uv): the lowest and the highest x and y.
        /// </summary>
        static void GetRect(Vector3[] points, out Vector2 min, out Vector2 max)
        {
            GetRect(points.Select(point => (Vector2)point).ToArray(), out min, out max);
        }

        static void GetRect(Vector2[] points, out Vector2 min, out Vector2 max)
        {
            // Empty input gives a zero rectangle instead of reading points[0].
            if (points.Length == 0)
            {
                min = max = Vector2.zero;
                return;
            }

            min = max = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                min = Vector2.Min(min, points[i]);
                max = Vector2.Max(max, points[i]);
            }
        }

        float GetNewPosition(float oldValue, float oldMin, float oldMax, float newMin, float newMax)
        {
            // This maps oldValue from one range to another. Mapping 0.5 from the range 0 to 1 onto
            // -100 to 100 gives 0. If oldMax equals oldMin, the float division yields NaN or
            // infinity.
            return (((oldValue - oldMin) * (newMax - newMin)) / (oldMax - oldMin)) + newMin;
        }
    }
}
