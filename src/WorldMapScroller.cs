/*
 * Scrolls a set of cameras vertically over the world map. Each frame, Update turns mouse input
 * into a state machine that sets a y velocity, moves every transform in objectsToScroll by it,
 * clamps y between two bound transforms scaled by the shared UI scale, and decays the velocity.
 * Start leaves the map RESTRICTED, so nothing scrolls until the chapter-loaded event,
 * ScrollAdjuster or UnrestrictMapMovement sets NONE. The nested finder and adjuster run at loading
 * stages: the finder fills the camera and tweener lists, and the adjuster creates
 * ComputedScaleHolder, which clamping and scripted moves need.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapScroller : MonoBehaviour {
	public enum MapState { 
		STARTED,
		DRAGGED,
		HOLD,
		ENDED,
		RESTRICTED,
		NONE
	};

	/// <summary>
	/// Fraction of velocity left after one second of decay.
	/// </summary>
	private const float DRAG_REDUCER_FACTOR = 0.03f;
	/// <summary>
	/// Seconds of holding after which the fling origin is moved up to the finger.
	/// </summary>
	private const float DRAG_GIVEN_TIME = 0.1f;
	private const float DRAG_SPEED = 0.9f;
	private const float HOLD_SPEED = 1.2f;

	[SerializeField] private Camera mainCamera;
	[SerializeField] private Camera worldMapCamera;
	[SerializeField] private Camera cloudCamera;
	[SerializeField] private Transform lowerBoundScroll;
	[SerializeField] private Transform upperBoundScroll;

	[SerializeField] List<Transform> objectsToScroll = new List<Transform>();
	[SerializeField] List<TweenPosition> objectsTweener = new List<TweenPosition>();

	private Vector3 currentFingerPointer;
	private Vector3 dragOrigin;
	private Vector3 velocity;
	private bool hasCalledMoveTowards = false;
	private float totalTimeDrag = 0;

	private static WorldMapScroller sharedInstance = null;
	public static WorldMapScroller Instance {
		get {
			return sharedInstance;
		}
	}

	private MapState mapState;
	private ScrollAdjuster scrollAdjuster = new ScrollAdjuster();
	private MapElementReferenceFinder mapElementRefFinder = new MapElementReferenceFinder();

	void Awake() { 
		sharedInstance = this;

		WorldMapElementVisitor.Instance.RegisterElement(WorldMapLoader.LoadingState.ASSIGNING_REFERENCES, mapElementRefFinder);
		WorldMapElementVisitor.Instance.RegisterElement(WorldMapLoader.LoadingState.COMPLETE, scrollAdjuster);
	}

	void Start() {
		currentFingerPointer = Vector3.zero;
		velocity = Vector3.zero;
		mapState = MapState.RESTRICTED;

		EventBroadcaster.Instance.AddObserver(EventNames.ON_LOADED_CHAPTER_EVENT, OnLoadedChapterEvent);
	}

	void OnDestroy() {

		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_LOADED_CHAPTER_EVENT);
		
		WorldMapElementVisitor.Instance.UnregisterElement(WorldMapLoader.LoadingState.ASSIGNING_REFERENCES, mapElementRefFinder);
		WorldMapElementVisitor.Instance.UnregisterElement(WorldMapLoader.LoadingState.COMPLETE, scrollAdjuster);
	}

	void Update() {

		// Disable Map Scrolling Temporarily
		if(mapState == MapState.RESTRICTED)
			return;


		// If down and up land in the same frame, DRAGGED wins, because it is checked second.
		if(Input.GetMouseButtonDown(0))
		{
			mapState = MapState.STARTED;
		}

		if(Input.GetMouseButtonUp(0))
		{
			mapState = MapState.DRAGGED;
		}

		HandleMouseState();
		
		ResolveReferences();
		foreach(Transform objectTransform in objectsToScroll)
		{
			UpdateCamera(objectTransform);
		}
		// Frame-rate independent decay: at 60 fps each frame keeps 0.03^(1/60) ≈ 0.943 of the
		// speed, and one second keeps 3%.
		velocity.y *= Mathf.Pow(DRAG_REDUCER_FACTOR, Time.deltaTime);
	}

	void OnLoadedChapterEvent() {
		// Do something fake so that the world map positions properly centers
		// See ScrollAdjuster for the original implementation of the fake motion.
		velocity = new Vector3(0, -0.01f, 0);
		foreach(Transform objectTransform in objectsToScroll)
		{
			objectTransform.position -= velocity;
		}
		mapState = MapState.NONE;
	}

	void HandleMouseState() {
		switch(mapState)
		{
		case MapState.STARTED:
			// Positions are in viewport units of the UI camera, so drag distances are fractions of
			// the screen.
			currentFingerPointer = mainCamera.ScreenToViewportPoint(Input.mousePosition);
			dragOrigin = currentFingerPointer;
			mapState = MapState.HOLD;
			break;

		case MapState.HOLD:
			{
				Vector3 currentMousePosition = mainCamera.ScreenToViewportPoint(Input.mousePosition);
				float dragOffset= currentMousePosition.y - currentFingerPointer.y;
				// Velocity is this frame's finger movement times 1.2. Subtracting it from the
				// camera positions makes the map follow the finger.
				velocity = new Vector3(0, dragOffset * HOLD_SPEED, 0);
				currentFingerPointer = mainCamera.ScreenToViewportPoint(Input.mousePosition);

				// Every 0.1 s the origin catches up, so the fling on release uses only the most
				// recent stretch of movement.
				if(HasReachedElapsedDragTime())
				{
					totalTimeDrag = 0;
					dragOrigin = currentFingerPointer;
				}
				break;
			}
		case MapState.DRAGGED:
			{
				Vector3 currentMousePosition = mainCamera.ScreenToViewportPoint(Input.mousePosition);
				// A 0.2 viewport move since the last origin gives a fling of 0.18, which then
				// decays.
				float dragOffset = currentMousePosition.y - dragOrigin.y;
				velocity = new Vector3(0, dragOffset * DRAG_SPEED, 0);
				mapState = MapState.ENDED;
				break;
			}
		case MapState.ENDED:
			mapState = MapState.NONE;
			totalTimeDrag = 0;
			break;
			
		case MapState.RESTRICTED:
		case MapState.NONE:
			break;
		default:
			break;
		}
	}

	bool HasReachedElapsedDragTime() {
		totalTimeDrag += Time.deltaTime;
		return totalTimeDrag >= DRAG_GIVEN_TIME;
	}

	/// <summary>
	/// Moves first and then clamps. With lower y -10, upper y 50 and scale 1.2, y is held within
	/// [-12, 60]. ComputedScaleHolder must exist before this runs.
	/// </summary>
	void UpdateCamera(Transform transform) {
		transform.position -= velocity;

		Vector3 computedScale = WorldMapScroller.ComputedScaleHolder.sharedInstance.uiComputedScale;
		Vector3 beforeClampMin = lowerBoundScroll.position;
		Vector3 beforeClampMax = upperBoundScroll.position;
		Vector3 currentPosition = transform.position;
		currentPosition.y = Mathf.Clamp(currentPosition.y, beforeClampMin.y * computedScale.y, beforeClampMax.y * computedScale.y);

		transform.position = currentPosition;
	}

	public void RestrictMapMovement() {
		// Zeroing velocity stops leftover drift from resuming when movement is unrestricted.
		velocity = Vector3.zero;
		mapState = MapState.RESTRICTED;
	}

	public void UnrestrictMapMovement() { 
		mapState = MapState.NONE;
	}

	IEnumerator DelayedUnrestrict(float time) { 
		yield return new WaitForSeconds(time);
		mapState = MapState.NONE;
	}

	public void UpdateCameraPosition(Vector3 newPosition) {
		StartCoroutine(DelayUpdateCameraPosition(newPosition));
	}

	/// <summary>
	/// Waits one frame before placing the objects. The UpdateCamera pass then clamps them and also
	/// applies the current velocity once.
	/// </summary>
	IEnumerator DelayUpdateCameraPosition(Vector3 newPosition) {
		yield return 0;

		Vector3 newMapPosition = newPosition;
		foreach(Transform transform in objectsToScroll)
		{
			transform.localPosition = newMapPosition;
		}

		foreach(Transform transform in objectsToScroll)
		{
			UpdateCamera(transform);
		}
	}

	/// <summary>
	/// Steps only y by deltaTime toward destination.y and ignores x. The velocity it writes stays
	/// in place for Update to keep applying.
	/// </summary>
	public void MoveCameraTowards(Vector3 destination, float deltaTime) {
		foreach(Transform objectTransform in objectsToScroll)
		{
			velocity = new Vector3(0, deltaTime, 0);
			
			if(objectTransform.localPosition.y <= destination.y)
				objectTransform.localPosition += velocity;
			
			else
				objectTransform.localPosition -= velocity;
		}
	}

	/// <summary>
	/// Scales the destination into UI space. StartPreciseCameraMovement uses the destination as
	/// given.
	/// </summary>
	public void StartCameraMovement(Vector3 destination, float duration) {
		Vector3 computedDestination = destination;
		computedDestination.x *= WorldMapScroller.ComputedScaleHolder.sharedInstance.uiComputedScale.x;
		computedDestination.y *= WorldMapScroller.ComputedScaleHolder.sharedInstance.uiComputedScale.y;

		foreach(TweenPosition tweener in objectsTweener)
		{
			tweener.from = tweener.transform.localPosition;
			tweener.to = computedDestination;
			tweener.enabled = true;
			tweener.ResetToBeginning();
			tweener.Play();
			tweener.duration = duration;
		}
	}

	public void StartPreciseCameraMovement(Vector3 destination, float duration) {

		foreach(TweenPosition tweener in objectsTweener)
		{
			tweener.from = tweener.transform.localPosition;
			tweener.to = destination;
			tweener.enabled = true;
			tweener.ResetToBeginning();
			tweener.Play();
			tweener.duration = duration;
		}
	}

	public void ForceStopCameraMovement() {
		foreach(TweenPosition tweener in objectsTweener)
		{
			tweener.enabled = false;
		}
	}

	/// <summary>
	/// Reads only the first tweener, the world map camera's when filled by the finder; the list
	/// must not be empty.
	/// </summary>
	public bool IsCameraMoving() {
		return objectsTweener[0].isActiveAndEnabled;
	}

	/// <summary>
	/// Checks the first scrolled object against the same scaled bounds UpdateCamera uses, before
	/// any clamping.
	/// </summary>
	public bool IsAboutToClamp() {
		Vector3 computedScale = WorldMapScroller.ComputedScaleHolder.sharedInstance.uiComputedScale;
		Vector3 beforeClampMin = lowerBoundScroll.position;
		Vector3 beforeClampMax = upperBoundScroll.position;
		Vector3 currentPosition = objectsToScroll[0].position;
		if(currentPosition.y < beforeClampMin.y * computedScale.y || currentPosition.y > beforeClampMax.y * computedScale.y)
		{
			return true;
		}
		return false;
	}

	public Vector3 GetCameraPosition() {
		// NOTE: Since the mainCamera has a different scale than the map
		// We divide the value by the width scale to start from the actual position of the map.
		Vector3 position = objectsToScroll[0].localPosition;
		position.x /= WorldMapScroller.ComputedScaleHolder.sharedInstance.uiComputedScale.x;

		return position;
	}

	public void StartZoomingIn() {
		cloudCamera.GetComponent<Animation>().Play();
		worldMapCamera.GetComponent<Animation>().Play();
	}

	/// <summary>
	/// True only while both camera animations are playing.
	/// </summary>
	public bool IsCameraZooming() {
		return worldMapCamera.GetComponent<Animation>().isPlaying && cloudCamera.GetComponent<Animation>().isPlaying;
	}

	/// <summary>
	/// Runs every frame. If the world map camera is gone or not listed, both lists are wiped and
	/// refilled, so they never hold stale or duplicate entries.
	/// </summary>
	private void ResolveReferences() {
		if(worldMapCamera == null || !objectsToScroll.Contains(worldMapCamera.transform))
		{
			Debug.Log("WORLD MAP CAMERA MISSING. Resolving reference.");
			objectsToScroll.Clear();
			objectsTweener.Clear();
			mapElementRefFinder.Setup();
		}
	}

	/// <summary>
	/// Finds cameras by object name and appends them, so without the clear in ResolveReferences a
	/// repeat call would add duplicates. objectsToScroll starts with the hiding camera;
	/// objectsTweener starts with the world map camera.
	/// </summary>
	public class MapElementReferenceFinder: IWorldMapElement {
		public void Setup() {
			GameObject uiCamera = GameObject.Find("UICamera");
			GameObject worldMapCamera = GameObject.Find("WorldMapCamera");
			GameObject cloudCamera = GameObject.Find("CloudCamera");
			GameObject hidingCamera = GameObject.Find("HidingCamera");

			WorldMapScroller.sharedInstance.mainCamera = uiCamera.GetComponent<Camera>();
			WorldMapScroller.sharedInstance.worldMapCamera = worldMapCamera.GetComponent<Camera>();
			WorldMapScroller.sharedInstance.cloudCamera = cloudCamera.GetComponent<Camera>();

			WorldMapScroller.sharedInstance.objectsToScroll.Add(hidingCamera.transform);
			WorldMapScroller.sharedInstance.objectsToScroll.Add(worldMapCamera.transform);
			WorldMapScroller.sharedInstance.objectsToScroll.Add(cloudCamera.transform);

			WorldMapScroller.sharedInstance.objectsTweener.Add(worldMapCamera.GetComponent<TweenPosition>());
			WorldMapScroller.sharedInstance.objectsTweener.Add(cloudCamera.GetComponent<TweenPosition>());
			WorldMapScroller.sharedInstance.objectsTweener.Add(hidingCamera.GetComponent<TweenPosition>());
		}
	}

	public class ScrollAdjuster: IWorldMapElement {
		public void Setup() {
			// cancel scrolling tweener
			WorldMapScroller.sharedInstance.mapState = MapState.NONE;

			// Move it down slowly to finish scrolling.
			WorldMapScroller.sharedInstance.velocity = new Vector3(0, -0.01f, 0);
			foreach(Transform objectTransform in WorldMapScroller.sharedInstance.objectsToScroll)
			{
				objectTransform.position -= WorldMapScroller.sharedInstance.velocity;
			}

			// Created once and kept in a static field, so later scroller instances reuse the same
			// scale.
			if(WorldMapScroller.ComputedScaleHolder.sharedInstance == null)
			{
				WorldMapScroller.ComputedScaleHolder.sharedInstance = new WorldMapScroller.ComputedScaleHolder();
				WorldMapScroller.ComputedScaleHolder.sharedInstance.uiComputedScale = UIScaling.GetComputedScale();
			}
		}
	}

	/// <summary>
	/// Holds the UI scale shared by clamping, scripted moves and GetCameraPosition; it defaults to
	/// one.
	/// </summary>
	public class ComputedScaleHolder {
		public static ComputedScaleHolder sharedInstance = null;
		public Vector3 uiComputedScale = Vector3.one;
	}
}
