using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The image of a progress bar that fills from the left: <see cref="FillAmount"/> (0..1) is the part of its width shown
/// (the warehouse capacity, a construction's progress, the loading progress, ...). Hidden with <c>enabled = false</c> like any image.
/// </summary>
public class HorizontalProgressBar : Image
{
	[SerializeField]
	[Range(0f, 1f)]
	private float _fillAmount = 1f;

	public float FillAmount
	{
		get
		{
			return _fillAmount;
		}

		set
		{
			_fillAmount = Mathf.Clamp01(value);
			ApplyFill();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		ApplyFill();
	}

	private void ApplyFill()
	{
		type = Type.Filled;
		fillMethod = FillMethod.Horizontal;
		fillOrigin = (int)OriginHorizontal.Left;
		fillAmount = _fillAmount;
	}
}
