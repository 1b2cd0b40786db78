using UnityEngine;

/// <summary>
/// Scales a UI root laid out for a 768x1024 screen so its width fits the current screen.
/// </summary>
public class UIScaling : MonoBehaviour
{
	private const float BASE_WIDTH = 768f;
	private const float BASE_HEIGHT = 1024f;

	/// <summary>
	/// Uniform scale in x and y: 1 on screens as wide as 3:4 or wider, less on narrower ones
	/// (0.75 on 9:16).
	/// </summary>
	public static Vector3 GetComputedScale()
	{
		float scale = Mathf.Min(1f, ((float)Screen.width / Screen.height) / (BASE_WIDTH / BASE_HEIGHT));
		return new Vector3(scale, scale, 1f);
	}

	public void ForceSetup()
	{
		transform.localScale = GetComputedScale();
	}
}
