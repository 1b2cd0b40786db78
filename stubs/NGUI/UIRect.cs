// Stands in for NGUI: UIRect, the base of widgets and panels. finalAlpha (alpha times the alpha of the
// nearest UIRect above) is what the host reads to tell whether something is seen.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public float finalAlpha
	{
		get
		{
			var p = transform.parent;
			var r = p != null ? p.GetComponentInParent<UIRect>() : null;
			return r != null ? alpha * r.finalAlpha : alpha;
		}
	}
}
