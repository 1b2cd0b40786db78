using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's screen manager, on the UI root. Its panels are the View components under it (and
/// any view shown through it). Shown views form a stack: Show puts a view on top at once, so the
/// caller can take GetActiveView() right after; Hide takes a view off wherever it is, and the one
/// below stays as it was. Panels active when the scene starts count as shown. The back key goes
/// to the top view. UI actions are restricted while the world map plays a level transition.
/// </summary>
public class ViewHandler : MonoBehaviour
{
	private static ViewHandler instance;
	public static ViewHandler Instance
	{
		get { return instance; }
	}

	private readonly List<View> views = new List<View>();
	private readonly List<View> shown = new List<View>();
	private bool uiActionsAllowed = true;

	private void Awake()
	{
		instance = this;
		foreach (View view in GetComponentsInChildren<View>(true)) {
			Register(view);
			if (view.gameObject.activeInHierarchy) {
				shown.Add(view);
			}
		}
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_TRANSITION_START, RestrictUIActions);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_TRANSITION_END, AllowUIActions);
	}

	private void Start()
	{
		foreach (View view in shown.ToArray()) {
			if (shown.Contains(view)) {
				view.OnShowEvent();
			}
		}
	}

	private void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_TRANSITION_START, RestrictUIActions);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_TRANSITION_END, AllowUIActions);
		if (instance == this) {
			instance = null;
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && uiActionsAllowed) {
			View view = GetActiveView();
			if (view != null) {
				view.OnBackButtonPressed();
			}
		}
	}

	private void Register(View view)
	{
		if (!views.Contains(view)) {
			views.Add(view);
		}
	}

	private View Find(string viewName)
	{
		views.RemoveAll(v => v == null);
		View view = views.Find(v => v.name == viewName);
		if (view == null) {
			foreach (View child in GetComponentsInChildren<View>(true)) {
				Register(child);
			}
			view = views.Find(v => v.name == viewName);
		}
		return view;
	}

	public void Show(string viewName)
	{
		View view = Find(viewName);
		if (view == null) {
			Debug.LogWarning("ViewHandler: no view named " + viewName);
			return;
		}
		Open(view);
	}

	/// <summary>
	/// Shows the panel as Show does; used by debug screens to open a panel without the data its usual
	/// caller would give it.
	/// </summary>
	public void ShowViewWithNullProperty(string viewName)
	{
		Show(viewName);
	}

	private void Open(View view)
	{
		Register(view);
		shown.Remove(view);
		shown.Add(view);
		view.gameObject.SetActive(true);
		// A view that hid itself while being enabled gets no show event.
		if (shown.Contains(view)) {
			view.OnShowEvent();
		}
	}

	private void Close(View view)
	{
		bool wasShown = shown.Remove(view);
		view.gameObject.SetActive(false);
		if (wasShown) {
			view.OnHideEvent();
		}
	}

	internal static void ShowView(View view)
	{
		if (instance != null) {
			instance.Open(view);
		} else {
			view.gameObject.SetActive(true);
			view.OnShowEvent();
		}
	}

	internal static void HideView(View view)
	{
		if (instance != null) {
			instance.Close(view);
		} else if (view.gameObject.activeSelf) {
			view.gameObject.SetActive(false);
			view.OnHideEvent();
		}
	}

	/// <summary>
	/// The top shown view, or null.
	/// </summary>
	public View GetActiveView()
	{
		shown.RemoveAll(v => v == null);
		return shown.Count > 0 ? shown[shown.Count - 1] : null;
	}

	/// <summary>
	/// The shown view of that name (on top or under others), or null when it is not shown.
	/// </summary>
	public View FindActiveView(string viewName)
	{
		shown.RemoveAll(v => v == null);
		return shown.Find(v => v.name == viewName);
	}

	/// <summary>
	/// True when the view is the top one.
	/// </summary>
	public bool IsViewActive(string viewName)
	{
		View view = GetActiveView();
		return view != null && view.name == viewName;
	}

	/// <summary>
	/// True when the view is shown, on top or under others.
	/// </summary>
	public bool IsViewExisting(string viewName)
	{
		return FindActiveView(viewName) != null;
	}

	public void HideCurrentView()
	{
		View view = GetActiveView();
		if (view != null) {
			view.Hide();
		}
	}

	/// <summary>
	/// Hides the view through its own Hide, leaving it ready for the next Show.
	/// </summary>
	public void PutToPool(string viewName)
	{
		View view = Find(viewName);
		if (view != null) {
			view.Hide();
		}
	}

	/// <summary>
	/// Turns a view's panel on or off without its show and hide hooks.
	/// </summary>
	public void SetViewVisibility(string viewName, bool visible)
	{
		View view = Find(viewName);
		if (view != null) {
			view.SetVisibility(visible);
		}
	}

	/// <summary>
	/// Turns every shown view's panel off or back on; the views stay shown.
	/// </summary>
	public void ToggleAllViews(bool visible)
	{
		foreach (View view in shown.ToArray()) {
			if (view != null) {
				view.SetVisibility(visible);
			}
		}
	}

	public bool IsUIActionsPermitted()
	{
		return uiActionsAllowed;
	}

	public void AllowUIActions()
	{
		uiActionsAllowed = true;
	}

	public void RestrictUIActions()
	{
		uiActionsAllowed = false;
	}

	/// <summary>
	/// The layer name of the top view (the handler's own layer when none is shown).
	/// </summary>
	public static string GetActiveViewLayerMask()
	{
		if (instance == null) {
			return LayerMask.LayerToName(0);
		}
		View view = instance.GetActiveView();
		return LayerMask.LayerToName((view != null ? view.gameObject : instance.gameObject).layer);
	}
}
