/*
 * Bends TextMeshPro text along an animation curve by moving and rotating each visible character's
 * quad in LateUpdate. A character's horizontal position within the text bounds picks a point on
 * the curve, whose value sets the vertical offset and whose local slope sets the rotation. Work
 * runs only when the text reports changed properties or has not yet been bent since enable or
 * start.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode()]
[RequireComponent(typeof(TextMeshProUGUI))]
public class CurvedTextMeshPro : MonoBehaviour
{
    [SerializeField]
    AnimationCurve _vertexCurve = UnityEngine.AnimationCurve.Linear(0, 0, 1, 0);
    [SerializeField]
    Vector3 _vertexOffset = Vector3.zero;
    [SerializeField]
    float _curveScale = 1.0f;

    TMP_Text _textComponent;
    private bool _isValidated = false;
    private bool _skipOneFrame = false;

	void Awake() {
		_textComponent = GetComponent<TMP_Text>();
	}
    private void OnEnable()
    {
        // After enable, the first LateUpdate only rebuilds the mesh and skips bending;
        // _isValidated stays false so the next frame bends.
        _skipOneFrame = true;
        _isValidated = false;
    }
    void Start () {
        _isValidated = false;
	}
	
	// ReSharper disable once UnusedMember.Local
	void LateUpdate () {
		if (!_textComponent.havePropertiesChanged && _isValidated) return;

        // Regenerating the mesh first means each bend starts from flat vertices instead of
        // stacking onto the previous frame's result.
        _textComponent.ForceMeshUpdate();
        if (_skipOneFrame)
        {
            _skipOneFrame = false;
            return;
        }
        _isValidated = true;
        TMP_TextInfo textInfo = _textComponent.textInfo;
        int characterCount = textInfo.characterCount;

        if (characterCount == 0) return;
        
        float boundsMinX,boundsMaxX;
        boundsMinX = _textComponent.bounds.min.x; // Unchanging field which doesn't require to be called per loop
        boundsMaxX = _textComponent.bounds.max.x;
        
        var visibleCount = 0;
        for (int i = 0; i < textInfo.characterInfo.Length; i++)
        {

            var charInfo = textInfo.characterInfo[i];

            if (!charInfo.isVisible) continue;
            visibleCount += 1;
            int vertexIndex = charInfo.vertexIndex;
            int materialIndex = charInfo.materialReferenceIndex;
            // Get the vertices of the mesh used by this character.
            Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;

            // Averages the x of vertices 0 and 2, opposite corners of the quad, to get the
            // character's center on its baseline, which is the pivot for the rotation.
            Vector3 charMidBasline = new Vector2((vertices[vertexIndex + 0].x + vertices[vertexIndex + 2].x) / 2, charInfo.baseLine);

            vertices[vertexIndex + 0] += -charMidBasline;
            vertices[vertexIndex + 1] += -charMidBasline;
            vertices[vertexIndex + 2] += -charMidBasline;
            vertices[vertexIndex + 3] += -charMidBasline;

            // Maps x across the bounds to 0..1, e.g. bounds -100..100 and a center at 50 give
            // 0.75.
            var zeroToOne = (charMidBasline.x - boundsMinX) / (boundsMaxX - boundsMinX);
            var afterZeroToOne = zeroToOne + 0.0001f;
            var offsetY = _vertexCurve.Evaluate(zeroToOne) * _curveScale;
            var afterOffsetY = _vertexCurve.Evaluate(afterZeroToOne) * _curveScale;
            var vector2Up = new Vector3(1, 0, 0);
            // Direction from this curve point to one 0.0001 further along; on a flat curve with
            // bounds 200 wide it is (0.02, 0), giving angle 0, and since cross.z is then 0 the
            // result is 360, the same as no rotation.
            var a = new Vector3(afterZeroToOne * (boundsMaxX  - boundsMinX )  + boundsMinX , afterOffsetY) - new Vector3(charMidBasline.x, offsetY);
            var angle = Mathf.Acos(Vector3.Dot(vector2Up, a.normalized)) * Mathf.Rad2Deg;

            var cross = Vector3.Cross(vector2Up, a);
            var adjustedAngle = cross.z > 0 ? angle : 360 - angle;

            Vector3 offsetPosition = _vertexOffset;
            offsetPosition.y += offsetY;

            Quaternion offsetRotation = Quaternion.Euler(0, 0, adjustedAngle);
            Matrix4x4 matrix = Matrix4x4.TRS(offsetPosition, offsetRotation, Vector3.one);
            vertices[vertexIndex + 0] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 0]);
            vertices[vertexIndex + 1] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 1]);
            vertices[vertexIndex + 2] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 2]);
            vertices[vertexIndex + 3] = matrix.MultiplyPoint3x4(vertices[vertexIndex + 3]);

            vertices[vertexIndex + 0] += charMidBasline;
            vertices[vertexIndex + 1] += charMidBasline;
            vertices[vertexIndex + 2] += charMidBasline;
            vertices[vertexIndex + 3] += charMidBasline;
        }

        if (visibleCount > 0) _textComponent.UpdateVertexData();
    }
}
