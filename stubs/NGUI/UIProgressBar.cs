// Stands in for NGUI: UIProgressBar, a 0..1 value shown by the fill of its foreground sprite.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	[SerializeField] float mValue = 1f;

	public float value
	{
		get => mValue;
		set
		{
			mValue = Mathf.Clamp01(value);
			var s = foregroundWidget as UISprite;
			if (s != null) s.fillAmount = mValue;
		}
	}
}
