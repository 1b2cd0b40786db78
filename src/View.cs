using UnityEngine;

/// <summary>
/// Base of every screen. A view is known by its GameObject name and shown and hidden through
/// ViewHandler; subclasses override the hooks. It declares no Unity messages, so the screens' own
/// Awake, Start and Update stay theirs.
/// </summary>
public class View : MonoBehaviour
{
	private bool cancelable = true;
	private bool keepAlive;
	private int shownLayer = -1;

	/// <summary>
	/// Makes this the active view (again, if it is already shown).
	/// </summary>
	public void Show()
	{
		ViewHandler.ShowView(this);
	}

	/// <summary>
	/// Takes the view off screen; OnHideEvent follows at once.
	/// </summary>
	public virtual void Hide()
	{
		ViewHandler.HideView(this);
	}

	public virtual void OnShowEvent()
	{
	}

	public virtual void OnHideEvent()
	{
	}

	/// <summary>
	/// The back key closes a cancelable view.
	/// </summary>
	public virtual void OnBackButtonPressed()
	{
		if (cancelable) {
			Hide();
		}
	}

	/// <summary>
	/// Shows or hides the panel without the show and hide hooks; the view stays where it is in the
	/// handler's list.
	/// </summary>
	public void SetVisibility(bool visible)
	{
		gameObject.SetActive(visible);
	}

	public void SetCancelable(bool cancelable)
	{
		this.cancelable = cancelable;
	}

	/// <summary>
	/// Moves the panel onto HidingLayer, which the UI camera does not draw, or back to its own layer.
	/// </summary>
	public void SetToHidingLayer(bool hide)
	{
		if (shownLayer < 0) {
			shownLayer = gameObject.layer;
		}
		int layer = hide ? LayerMask.NameToLayer("HidingLayer") : shownLayer;
		foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Records that the view must outlive its hiding. ViewHandler never destroys a view, so every
	/// view is kept; the mark only states the screen's need.
	/// </summary>
	protected void DoNotDestroy()
	{
		keepAlive = true;
	}
}
