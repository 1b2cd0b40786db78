/*
 * Spawns, tracks and removes the collectible objects of a level. Setup reads the collect objective
 * to set the cap, the drop rule and the prefab, and adopts active collectibles already under this
 * object. AssignSpawnArea must run before CreateCollectible so that spawn areas exist.
 * CreateCollectible drops a new collectible either every movesPerCollectible calls or, in
 * single-drop mode, whenever fewer than the starting count are alive. RemoveCollectible logs the
 * removal, prunes destroyed entries, refills in single-drop mode and rechecks objectives, while
 * HasFalllingCollectibles reports whether any collectible lacks support or is still moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GravityCore;
using System;
using GravityInGame;

public class GravityCollectibleHandler : MonoBehaviour {

	private GameObject referenceCollectible;
	private List<GravityCollectible> collectibles;

	private List<SpawnPoint> spawnAreas;
	private int maxCollectibles;
	private int collectibleCounter;

	private int movesCounter;
	/// <summary>
	/// Default spacing, used when Setup finds no collect objective.
	/// </summary>
	private int movesPerCollectible = 4;

	private bool collectibleSingleDrop;

	/// <summary>
	/// Booster charges for destroying collectibles by click; zeroed in Start, and
	/// CollectibleClicked uses one charge per collectible it destroys, never going below 0.
	/// </summary>
	private int boosterDestroyCollCounter;

	private Dictionary<CollectibleType,string> icons;

	/// <summary>
	/// Set in Setup to one more than the number of pre-placed collectibles.
	/// </summary>
	private int defaultCollectibleCount;

	void Awake() {

		// CreateCollectible clones this child; Setup may replace it with a loaded prefab.
		Transform referenceTransform = transform.FindChild("reference_collectible");
		
		if (referenceTransform == null) {
			Debug.Log("reference_collectible must be a child of GravityCollectibleHandler");
		} else {
			referenceCollectible = referenceTransform.gameObject;
		}
		
		collectibles = new List<GravityCollectible>();

		icons = new Dictionary<CollectibleType, string>();
		// Only the ham icon is preset; other types take their icon from the first collectible of
		// that type through AddIcon.
		icons.Add(CollectibleType.HAM, "collectmeat");
	}

	// Use this for initialization
	void Start () {
		collectibleCounter = 0;
		// Starts at -1, so the first CreateCollectible call raises it to 0, its remainder is 0 and
		// a collectible drops at once.
		movesCounter = -1;
		boosterDestroyCollCounter = 0;
	}

	void Update() {
		// While a booster charge is left, a mouse press with collectibles present is passed on to
		// the input handler.
		if (boosterDestroyCollCounter > 0 && Input.GetMouseButtonDown(0) && HasCollectibles()) {
			GameInput.Instance.MouseDownElements ();
		}
	}

	public bool HasCollectibles() {
		return collectibles.Count > 0;
	}

	public List<GravityCollectible> GetCollectibles() {
		return collectibles;
	}
	
	public List<Vector3> GetCollectiblesPositions() {
		List<Vector3> positions = new List<Vector3>();
		if (HasCollectibles()) {
			for (int i = 0 ; i < collectibles.Count ; i++) {
				positions.Add (collectibles[i].transform.position);
			}
		}
		return positions;
	}
	
	public IEnumerator GetEnumerator() {
		return collectibles.GetEnumerator();
	}

	public void AssignSpawnArea() {
		GameObject spawnContainer = GameObject.Find("SpawnContainer");
		if (spawnContainer != null) {
			
			SpawnPoint[] points = spawnContainer.GetComponentsInChildren<SpawnPoint>();
			spawnAreas = new List<SpawnPoint>(points);
			
		} else {

			//default
			spawnAreas = new List<SpawnPoint>();
			GameObject defaultSpawnAreaObj = new GameObject("DefaultSpawnPoint");
			SpawnPoint defaultSpawnPoint = defaultSpawnAreaObj.AddComponent<SpawnPoint>();
			// Without a spawn container, one default spawn point built from the screen height is
			// used.
			defaultSpawnPoint.CreateDefault(CamUtils.ScreenHeight);
			spawnAreas.Add(defaultSpawnPoint);
			
		}
	}

	public void CreateCollectible() {

		// The cap counts every collectible created or adopted so far, not only those still alive.
		if (collectibleCounter >= maxCollectibles) { return; }

		movesCounter += 1;
		// The counter rises on every call that passes the cap, in either mode. With 4 per
		// collectible, calls that bring it to 0, 4 and 8 drop a collectible and the others return
		// early.
		int moveRest = (movesCounter % movesPerCollectible);

		if (collectibleSingleDrop) {
			// Single-drop mode ignores the spacing and drops whenever fewer than
			// defaultCollectibleCount are alive; two pre-placed collectibles give 3, so up to 3
			// can exist at once.
			if (collectibles.Count >= defaultCollectibleCount) { return; }
		} else {
			if (moveRest != 0) { return; }
		}

		collectibleCounter += 1;

		GameObject gObject = Instantiate(referenceCollectible) as GameObject;
		GravityCollectible collectible = gObject.GetComponent<GravityCollectible>();
		collectibles.Add(collectible);

		AddIcon(collectible);

		gObject.name = "collectible_" + collectibleCounter;

		int randomSpawnArea = UnityEngine.Random.Range(0, spawnAreas.Count);
		SpawnPoint pointArea = spawnAreas[randomSpawnArea];
		Vector3 posSpawn = Vector3.zero;

		if (pointArea != null) {
			Vector3 min = pointArea.MinPosition;
			Vector3 max = pointArea.MaxPosition;

			posSpawn.x = UnityEngine.Random.Range(min.x, max.x);
			// Picks a random point inside the area's bounds, raised 2.5 units; a null area entry
			// leaves the spawn at the local origin.
			posSpawn.y = UnityEngine.Random.Range(min.y ,max.y) + 2.5f;
		}

		GravityUtils.SetParent(gObject, gameObject);
		// Set after parenting, so the spawn coordinates are local to this handler.
		gObject.transform.localPosition = posSpawn;

		gObject.SetActive(true);
	
		GamePlayMetrics.Instance.LogCollectibleCreated();

		ParticleHandler.Instance.AddCollectibleParticle(collectible.Type, collectible.GravityParticleName);
	}

	void OnDestroy() {
		collectibles.Clear();
		if (spawnAreas != null) {
			spawnAreas.Clear();
			spawnAreas = null;
		}
	}

	public void RemoveCollectible(GravityCollectible collectible) {

		GamePlayMetrics.Instance.LogCollectibleDestroyed(collectible.Type);

		// Removed before the refill, so the single-drop count check sees the lower number.
		collectibles.Remove(collectible);

		if (collectibleSingleDrop) {
			CreateCollectible();
		}

		int colSize = collectibles.Count;
		// Runs backwards so RemoveAt does not shift entries not yet visited; it drops entries
		// whose objects have been destroyed.
		for (int i = colSize - 1 ; i >= 0 ; i--) {
			if (collectibles[i] == null) {
				collectibles.RemoveAt(i);
			}
		}

		if (GameRules.Instance.GetObjectives().HasObjective(ObjectiveType.COLLECT_OBJECTS)) {
			GravityEffectsHandler.Instance.GoalCollectibleFX(collectible);
		}

		GameRules.Instance.GetObjectives().CheckComplete(true);
	}

	public void Setup(List<GravityObjectivesData> dataList, GravityGameplayData gameData) {

		maxCollectibles = 0;
		for (int i = 0 ; i < dataList.Count ; i++) {
			GravityObjectivesData data = dataList[i];
			if (data.type == ((int)ObjectiveType.COLLECT_OBJECTS)) {

				// Only the first collect objective is used, and its first required cube entry
				// supplies the drop spacing and the single-drop flag.
				maxCollectibles = (int)data.target;
				movesPerCollectible = data.requiredCubes[0].movesPerDrop;
				collectibleSingleDrop = data.requiredCubes[0].singleDrop;

				GameObject preloadCollectible = Resources.Load("Prefabs/Collectibles/" + 
				                                               gameData.collectibleName) as GameObject;
				if (preloadCollectible != null) {
					if (referenceCollectible != null) {
						// The scene template is destroyed only when the prefab loaded; otherwise
						// it stays the spawn template.
						DestroyImmediate(referenceCollectible.gameObject);
					}
					referenceCollectible = preloadCollectible;
				} else {
					Debug.Log("Could not load : Prefabs/Collectibles/" + gameData.collectibleName);
				}

				break;
			}
		}

		GravityCollectible[] childCollectibles = gameObject.GetComponentsInChildren<GravityCollectible>();
		if (childCollectibles != null && childCollectibles.Length > 0) {
			for (int i = 0 ; i < childCollectibles.Length ; i++) {
				GravityCollectible curCollectible = childCollectibles[i];
				// Only active children are adopted; each counts toward the cap and registers its
				// icon and particle.
				if (curCollectible.gameObject.activeSelf) {
					collectibles.Add(curCollectible);
					collectibleCounter++;
					AddIcon(curCollectible);
					ParticleHandler.Instance.AddCollectibleParticle(curCollectible.Type, curCollectible.GravityParticleName);
				}
			}
		}
		defaultCollectibleCount = (collectibleCounter + 1);
	}

	public void CollectibleClicked(GravityCollectible collObject) {

		// Needs a booster charge; each click destroys one collectible and uses one charge.
		if (boosterDestroyCollCounter <= 0) { return; }

		collObject.DestroyCollectible();

		boosterDestroyCollCounter -= 1;
		if (boosterDestroyCollCounter < 0) {
			boosterDestroyCollCounter = 0;
		}
	}

	public string GetIcon(CollectibleType ctype) {
		string iconPath = "star";
		if (icons.ContainsKey(ctype)) {
			iconPath = icons[ctype];
		}
		return iconPath;
	}

	private void AddIcon(GravityCollectible coll) {
		// The first icon seen for a type is kept.
		if (!icons.ContainsKey(coll.Type)) {
			icons.Add(coll.Type, coll.Icon);
		}
	}

	public GameObject GetTutorialCollectible() {
		for (int i = 0 ; i < collectibles.Count ; i++) {
			if (collectibles[i].isTutorialObject) {
				return collectibles[i].gameObject;
			}
		}
		return null;
	}

	public void FreezeCollectibles() {
		for (int i = 0 ; i < collectibles.Count ; i++) {
			GravityCollectible col = collectibles[i];
			col.PausePhysics();
		}
	}

	public void UnFreezeCollectibles() {
		for (int i = 0 ; i < collectibles.Count ; i++) {
			GravityCollectible col = collectibles[i];
			col.ResumePhysics();
		}
	}


	public bool HasFalllingCollectibles() {

		bool detectFall = false;
		bool hitObstacle = false;

		int colSize = collectibles.Count;
		for (int i = colSize - 1 ; i >= 0 ; i--) {
			// Destroyed entries are pruned before the scan, so the loop below does not reach them.
			if (collectibles[i] == null) {
				collectibles.RemoveAt(i);
			}
		}

		for (int i = 0 ; i < collectibles.Count ; i++) {
			
			Debug.Log("Scan : " + collectibles[i].name);

			if (!collectibles[i].Destroyed) {
				if (!hitObstacle) {
					Vector3 pos = collectibles[i].transform.position;
					Vector2 origin = new Vector2(pos.x, pos.y);
					Vector2 end = origin;
					end.y -= 9f;

					List<GravityElement> hitElements = GravityUtils.GetLineCastGameElements(origin, end);
					
					string hits = "hit collider count: " + hitElements.Count + ": "; 

					// A collectible with nothing below it ends the scan, and the method returns
					// true.
					if (hitElements == null || hitElements.Count <= 0) {
						hitObstacle = true;
						Debug.Log(hits);
						break;
					}

					bool foundValid = false;
					for (int j = 0 ; j < hitElements.Count ; j++) {
						GravityElement cell = hitElements[j];
						hits += cell.name + ", ";

						// The collectible itself, other collectibles, bombs, destroyed cells and
						// blockers from other scroll areas are not support; the first other
						// element is. If every hit is skipped, the collectible is still not
						// counted as unsupported.
						if (cell.gameObject == collectibles[i].gameObject) {
							continue;
						}

						GravityCollectible collectible = cell.gameObject.GetComponent<GravityCollectible>();
						if (collectible != null) {
							continue;
						}

						GravityBomb bomb = cell.gameObject.GetComponent<GravityBomb>();
						if ( bomb != null) {
							continue;
						}
						
						if (cell.Destroyed) {
							continue;
						}
						
						//has a blocker that matches?
						GravityBlocker blocker = cell.gameObject.GetComponent<GravityBlocker>();
						if (blocker != null) {
							if (blocker.AreaId != GamePlayVariables.currentScrollArea) {
								continue;
							}
						}
						
						//hit something important
						foundValid = true;
						break;
					}

					// A supported collectible is still checked for speed below. The scan stops
					// early only once a fall has already been detected.
					if (foundValid && detectFall) { break; } 
				}

				// Once any collectible moves vertically faster than 0.5 units per second,
				// detectFall stays true and later collectibles skip this check; −0.6 sets it, −0.4
				// does not.
				if (!detectFall) {
					Rigidbody2D rigid = collectibles[i].gameObject.GetComponent<Rigidbody2D>();
					if (rigid != null) {
						detectFall = (Mathf.Abs(rigid.velocity.y) > 0.5f);
					}
				}
			}
		}

		return hitObstacle || detectFall;
	}

	public List<GravityShakeElement> GetShakeElements() {
		List<GravityShakeElement> list = new List<GravityShakeElement>();
		for (int i = 0 ; i < collectibles.Count ; i++) {
			if (!collectibles[i].Destroyed) {
				// Only live collectibles are scanned; those without a shake component are logged
				// and left out.
				GravityShakeElement cell = collectibles[i].GetComponent<GravityShakeElement>();
				if (cell != null) {
					list.Add(cell);
				} else {
					Debug.Log(collectibles[i].name + " has no shake");
				}
			}
		}
		return list;
	}
}
