/*
 * Gives a Button a separately sized hit area: a transparent child Image whose size and local
 * position are set every frame, in edit mode too, either from Center and Size or from a percentage
 * of the button's own rect. When no area is assigned, Awake builds one; the area is destroyed with
 * this component, and a gizmo outlines Center and Size while selected.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[ExecuteInEditMode]
public class ButtonTapArea : MonoBehaviour
{
    [SerializeField]
    private RectTransform AreaRect;

    public Vector2 Center;
    public Vector2 Size;
    public bool IsFlexibleSize = false;

    public float FlexibleSizePercent = 1f;

    private RectTransform _cahceRectTransform;

    //=============================================================================
    // Properties
    //=============================================================================

    public RectTransform AreaRectTransform { get { return AreaRect; } }

    /// <summary>
    /// Casts transform once and reuses the result.
    /// </summary>
    public RectTransform CacheRectTransform { get { return _cahceRectTransform = _cahceRectTransform ?? (RectTransform)transform; } }

    private void Awake()
    {
        if (AreaRect == null)
        {
            // Builds the area at the button's origin with the button's size, and seeds Center and
            // Size from the button rect so fixed mode starts out matching it.
            var area = new GameObject("ButtonArea", typeof(Image));
            _cahceRectTransform = (RectTransform)transform;

            AreaRect = area.GetComponent<RectTransform>();

            AreaRect.SetParent(_cahceRectTransform);
            AreaRect.localPosition = Vector3.zero;
            AreaRect.localScale = Vector3.one;
            AreaRect.sizeDelta = _cahceRectTransform.rect.size;

            // Content
            area.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            Center = _cahceRectTransform.rect.center;
            Size = _cahceRectTransform.rect.size;
        }

        // Copy Sprite
        var buttonImage = GetComponent<Button>().image;

        // Copies the button image's sprite onto the area's Image; skipped when the Button has no
        // image.
        if (buttonImage != null)
        {
            AreaRect.GetComponent<Image>().sprite = buttonImage.sprite;
        }
    }

    void OnDrawGizmosSelected()
    {
        DrawRect(Center, Size, new Color(1, 0.4f, 0));
    }

    /// <summary>
    /// Offsets four corners by half of size around center in local space, converts them to world
    /// space and draws the edges between them.
    /// </summary>
    private void DrawRect(Vector2 center, Vector2 size, Color color)
    {
        Gizmos.color = color;
        var rTransform = (RectTransform)transform;

        var bottomLeft = center + new Vector2(-size.x * 0.5f, size.y * 0.5f);
        var bottomRight = center + new Vector2(size.x * 0.5f, size.y * 0.5f);
        var topRight = center + new Vector2(size.x * 0.5f, -size.y * 0.5f);
        var topLeft = center + new Vector2(-size.x * 0.5f, -size.y * 0.5f);

        var wbottomLeft = rTransform.TransformPoint(bottomLeft);
        var wbottomRight = rTransform.TransformPoint(bottomRight);
        var wtopRight = rTransform.TransformPoint(topRight);
        var wtopLeft = rTransform.TransformPoint(topLeft);

        Gizmos.DrawLine(wtopLeft, wbottomLeft);
        Gizmos.DrawLine(wtopLeft, wtopRight);
        Gizmos.DrawLine(wbottomLeft, wbottomRight);
        Gizmos.DrawLine(wbottomRight, wtopRight);
    }

    void Update()
    {
        // Flexible mode overwrites Size each frame, e.g. a 200x100 rect at 1.5 gives a 300x150
        // area; Center is applied in both modes.
        if (IsFlexibleSize)
        {
            AreaRect.localPosition = Center;
            Size = (CacheRectTransform.rect.size * FlexibleSizePercent);

            AreaRect.sizeDelta = CacheRectTransform.rect.size * FlexibleSizePercent;

        }
        else
        {
            AreaRect.sizeDelta = Size;
            AreaRect.localPosition = Center;
        }
    }

    void OnDestroy()
    {
        if (AreaRect != null)
        {
            Object.DestroyImmediate(AreaRect.gameObject);
        }
    }
}
