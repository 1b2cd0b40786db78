using UnityEngine;

/// <summary>
/// Dims the screen behind a view's panel. The overlay is a child of the view, one panel depth below
/// the given panel, so it goes when the view is hidden.
/// </summary>
public static class UIBlackOverlay
{
	private const string OVERLAY_NAME = "UIBlackOverlay";

	public static void Show(UIPanel panel, View view)
	{
		if (panel == null || view == null) {
			return;
		}
		Transform found = view.transform.Find(OVERLAY_NAME);
		GameObject overlay = found != null ? found.gameObject : new GameObject(OVERLAY_NAME);
		if (found == null) {
			overlay.transform.parent = view.transform;
			overlay.layer = view.gameObject.layer;
			overlay.AddComponent<UIPanel>();
			UISprite sprite = overlay.AddComponent<UISprite>();
			sprite.color = new Color(0f, 0f, 0f, 0.7f);
		}
		overlay.GetComponent<UIPanel>().depth = panel.depth - 1;
		overlay.SetActive(true);
	}
}
