using UnityEngine;

/// <summary>
/// A spinning "loading" icon shown while the game waits for something (a server answer, a sign-in, a video):
/// <see cref="Show"/> puts it on screen, <see cref="Hide"/> takes it off; while shown, its icon turns.
/// </summary>
public class LoadingIconView : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The part that turns; the GameObject itself when empty")]
	private Transform _icon;

	[SerializeField]
	[Tooltip("Degrees a second (negative: clockwise)")]
	private float _rotationSpeed = -360f;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		var icon = _icon != null ? _icon : transform;
		icon.Rotate(new Vector3(0f, 0f, _rotationSpeed * Time.deltaTime));
	}
}
