/*
 * Tracks every gravity-board blocker (obstacles, impurities, boss pieces, contagion) in one list
 * and turns board events into damage, scoring, metrics, sounds and tutorial events. Blockers enter
 * the list from level prefabs, loaded children, boss attacks, rotten-meat spawns and contagion
 * spread, and leave through RemoveBlocker. A tile combo runs HitBlocker: it finds blockers near
 * the touched tiles, damages them and then clears their per-hit flags. Axe clicks run
 * BlockerClicked, which checks the active booster, then destroys the blocker after a short delay.
 * Static sound flags are set as blockers are hurt and are then played and cleared together by
 * PlayBlockerSFX.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenveViaDNC.AnalyticData;
using GravityHint;
using GravityInGame;
using LandaRen;

public class GravityBlockerHandler : MonoBehaviour
{
	/// <summary>
	/// Resources-relative folder that each obstruction prefab name is appended to before loading.
	/// </summary>
	private const string BLOCKERS_DIRECTORY = "Prefabs/Obstacle/ObstructionElements/";

	private const string BLOCKER_LAYER_MASK = "GravityBlockers";
	private const string GAME_LAYER_MASK = "GravityCubeElements";
	private const string COMBO_HIT_FUNCTION = "HitByCombo";

	/// <summary>
	/// Live blockers on the board. Loading a list of blockers replaces this list, while single
	/// additions and spawns append to it, so it stays null until one of the list loaders has run.
	/// </summary>
	private List<GravityBlocker> blockers;
	/// <summary>
	/// HUD icon name for each blocker type seen so far, with impurity subtypes also merged under
	/// the generic IMPURITY key.
	/// </summary>
	private Dictionary<BlockerType, string> icons;
	private int boosterDestroyBlockerCounter;
	private bool boosterAxeActive;
	private int destroyedBlockersCounter;
	private GravityBoss bossElement;

	public GravityBlocker bossReferenceBlocker;

	/// <summary>
	/// Static sound flags shared by every instance; other code sets them as blockers are damaged or
	/// collected, and PlayBlockerSFX plays and resets them.
	/// </summary>
	public static bool woodDamage;
	public static bool stoneDamage;
	public static bool stoneDestroy;
	public static bool woodDestroy = false;

	public static bool impurityDamage;
	public static bool impurityDestroy;

	public static bool woodCollect;
	public static bool stoneCollect;
	public static bool barrelCollect;
	public static bool webCollect;
	public static bool gooCollect;
	public static bool diamondCollect;
	public static bool gameStarted;

	private bool isRewardAvailableAxe;

	/// <summary>
	/// Moves counted toward the next contagion spread; reset to zero once it reaches the spreading
	/// blocker's SpreadRate.
	/// </summary>
	private int moveCounter;
	/// <summary>
	/// Running suffix for the names of added contagion blockers, so each spawned one gets a
	/// distinct name.
	/// </summary>
	private int contagionCounter;
	/// <summary>
	/// Set when a contagious blocker is removed or a boss infection is added; the next move-count
	/// change then skips advancing moveCounter and clears the flag.
	/// </summary>
	private bool contagionDestroyed;

	void Awake()
	{
		// Clears any leftover child objects first, so blockers are only ever the ones created or
		// loaded later.
		GravityUtils.DestroyChildren(gameObject);

		icons = new Dictionary<BlockerType, string>();
		// Created here rather than in Start so RemoveBlocker can queue rotten meat even if it runs
		// before Start.
		destroyedMeat = new List<RottenMeatData>();
		
		gameStarted = false;
	}

	void Start()
	{
		boosterDestroyBlockerCounter = 0;
		destroyedBlockersCounter = 0;
		moveCounter = 0;
		contagionCounter = 0;
		
		// Cached so the delayed axe destroy can decide whether to force-reset the booster;
		// OnBoosterDestroyBlocker later overwrites it from event data.
		isRewardAvailableAxe = ProfileDataSystem.Instance.IsRewardAvailable("freeBooster", 13);

		EventBroadcaster.Instance.AddObserver(EventNames.ON_INGAME_START, StartObstacles);
		EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_BOOSTER_DESTROYBLOCKERS, OnBoosterDestroyBlocker);
		EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_RETURN_BOOSTER, ReturnUnusedBoosters);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_MOVES_COUNT_CHANGED, OnMoveCountChanged);
	}

	void OnDestroy()
	{
		gameStarted = false;
		bossReferenceBlocker = null;

		// Observers are removed by event name only, matching the four registrations made in Start.
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_INGAME_START);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_BOOSTER_DESTROYBLOCKERS);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_RETURN_BOOSTER);
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_MOVES_COUNT_CHANGED);
	}

	void Update()
	{
	}

	public void UpdateInput()
	{
		// Forwards a mouse press to the board input only while a booster or the axe is armed and
		// at least one blocker remains.
		if ((GravityBoosterHandler.Instance.HasActiveBooster || BoosterAxeActive) && Input.GetMouseButtonDown(0))
		{
			if (HasBlockers())
			{
				GameInput.Instance.MouseDownElements();
			}
		}
	}

	public List<GravityBlocker> GetBlockers()
	{
		return blockers;
	}

	public List<GravityBlocker> GetBlockersOfType(BlockerType bType)
	{
		List<GravityBlocker> blockerList = new List<GravityBlocker>();

		for (int i = 0; i < blockers.Count; ++i)
		{
			if (blockers[i].Type == bType)
			{
				blockerList.Add(blockers[i]);
			}
		}

		return blockerList;
	}

	public int GetBlockerLife(BlockerType bType)
	{
		// Defaults to 1 when no blocker of the type exists; otherwise returns the hit points of
		// the first blocker of that type in list order.
		int count = 1;

		List<GravityBlocker> filteredBlockers = GetBlockersOfType(bType);

		if (filteredBlockers != null && filteredBlockers.Count > 0)
		{
			count = filteredBlockers[0].HitPoints;
		}

		return count;
	}

	public void StartObstacles()
	{
		gameStarted = true;

		// Only in the boss tutorial level, and only when the boss tutorial has not been seen,
		// every blocker carrying a GravityBoss component is sent to its throne before the blockers
		// are unfrozen.
		if (!TutorialHandler.Instance.HasBossTutorial() && TutorialHandler.Instance.InTutorialBossLevel())
		{
			for (int i = 0; i < blockers.Count; ++i)
			{
				GravityBoss bossElement = blockers[i].GetComponent<GravityBoss>();

				if (bossElement != null)
				{
					bossElement.GoToThrone();
				}
			}
		}

		GravityBlockerUtils.UnFreezeAllBlockers();
	}

	public void CreateObstacles(string obstructionName)
	{
		Debug.Log("CreateObstacles() - " + obstructionName);

		// An empty name loads nothing, and the current list is left untouched.
		if (obstructionName == string.Empty)
			return;

		UnityEngine.Object obstructionTemplate = Resources.Load(BLOCKERS_DIRECTORY + obstructionName);

		if (obstructionTemplate != null)
		{
			GameObject instanceObj = Instantiate(obstructionTemplate) as GameObject;

			instanceObj.transform.parent = transform;
			instanceObj.transform.localScale = Vector3.one;

			GravityBlocker[] obsArray = instanceObj.GetComponentsInChildren<GravityBlocker>();
			// Goes through the list overload, which replaces the blocker list with this prefab's
			// blockers before normalizing all of them from index 0.
			AddBlockerToList(new List<GravityBlocker>(obsArray));

			NormalizeBlockers(0);
		}

	}

	public GravityBlocker AddBlocker(string obstructionName)
	{
		Debug.Log("AddBlocker() - " + obstructionName);

		// Returns null both for an empty name and for a prefab that fails to load, so callers must
		// handle a null blocker.
		if (obstructionName == string.Empty)
			return null;

		UnityEngine.Object obstructionTemplate = Resources.Load(BLOCKERS_DIRECTORY + obstructionName);

		if (obstructionTemplate != null)
		{
			GameObject instanceObj = Instantiate(obstructionTemplate) as GameObject;

			instanceObj.transform.parent = transform;
			instanceObj.transform.localScale = Vector3.one;

			GravityBlocker obsBlocker = instanceObj.GetComponent<GravityBlocker>();
			// Named from the count before the blocker is appended, then added to the list and icon
			// table.
			NormalizeSingleBlocker(obsBlocker);

			AddBlockerToList(obsBlocker);

			return obsBlocker;
		}

		return null;
	}

	void AddBlockerToList(List<GravityBlocker> obsList)
	{
		// Starts a fresh list, so whatever blockers were tracked before are dropped from it.
		blockers = new List<GravityBlocker>();

		for (int i = 0; i < obsList.Count; i++)
		{
			// Objects whose name marks them as the boss reference template stay as scene children
			// but are never tracked as live blockers.
			if (obsList[i].name.Contains("referenceBossBlocker"))
			{
				continue;
			}

			AddBlockerToList(obsList[i]);

			if (obsList[i].Type == BlockerType.IMPURITY_CONTAGIOUS)
			{
				// Each contagious blocker found at load time is logged as one created disease.
				GamePlayMetrics.Instance.LogDiseaseCreated(1);
			}
		}
	}

	void AddBlockerToList(GravityBlocker blocker)
	{
		blockers.Add(blocker);

		// Icons are set once per type: the first blocker of a type decides its icon, and the first
		// impurity of any kind also sets the generic IMPURITY icon, and the whole table is pushed
		// to GamePlayVariables whenever a new type is added.
		if (!icons.ContainsKey(blocker.Type))
		{
			//merge same type of impurity
			if (blocker.IsImpurity && !icons.ContainsKey(BlockerType.IMPURITY))
			{
				icons.Add(BlockerType.IMPURITY, blocker.HudIcon);
			}

			if (!icons.ContainsKey(blocker.Type))
			{
				icons.Add(blocker.Type, blocker.HudIcon);
			}

			GamePlayVariables.SetBlockerIcons(icons);
		}
	}

	public int CountImpurities(int areaId = -1)
	{
		int impurityCount = 0;

		// A negative areaId means the current scroll area; for example, CountImpurities() with
		// currentScrollArea 2 counts only impurities whose AreaId is 2.
		int checkAreaId = (areaId < 0) ? GamePlayVariables.currentScrollArea : areaId;

		// Without scroll areas the area id is ignored and every impurity on the board is counted.
		if (GamePlayVariables.HasScrollArea)
		{
			for (int i = 0; i < blockers.Count; ++i)
			{
				if (blockers[i].IsImpurity && blockers[i].AreaId == checkAreaId)
				{
					impurityCount++;
				}
			}
		}
		else
		{
			for (int i = 0; i < blockers.Count; ++i)
			{
				if (blockers[i].IsImpurity)
				{
					impurityCount++;
				}
			}
		}

		return impurityCount;
	}

	public int CountValidBlockers(int areaId = -1)
	{
		int blockerCount = 0;

		int checkAreaId = (areaId < 0) ? GamePlayVariables.currentScrollArea : areaId;

		if (GamePlayVariables.HasScrollArea)
		{
			for (int i = 0; i < blockers.Count; ++i)
			{
				// In scrolling levels, level dividers are left out of the count; the non-scrolling
				// branch below counts every non-impurity, including dividers.
				if (!blockers[i].IsImpurity && blockers[i].Type != BlockerType.LEVEL_DIVIDER && blockers[i].AreaId == checkAreaId)
				{
					blockerCount++;
				}
			}
		}
		else
		{
			for (int i = 0; i < blockers.Count; ++i)
			{
				if (!blockers[i].IsImpurity)
				{
					blockerCount++;
				}
			}
		}

		return blockerCount;
	}

	public GravityBlocker AddBlocker(GravityBlocker blocker)
	{
		return null;
	}

	public void SetupLoadedBlockers()
	{
		// Collects blockers already present under this object (for example from a saved or
		// prebuilt level) and registers them as the whole list.
		GravityBlocker[] loadedBlockers = GetComponentsInChildren<GravityBlocker>();

		AddBlockerToList(new List<GravityBlocker>(loadedBlockers));
		NormalizeBlockers(0);

		// Caches the first boss found so TouchFinished can give it a turn; stays null in levels
		// without a boss.
		bossElement = null;

		for (int i = 0; i < blockers.Count; ++i)
		{
			if (blockers[i].IsBoss)
			{
				bossElement = blockers[i].gameObject.GetComponent<GravityBoss>();
				break;
			}
		}
	}

	public void SetupBlockerParticlces()
	{
		for (int i = 0; i < blockers.Count; ++i)
		{
			// Registers one particle per blocker; ParticleHandler receives repeats for types that
			// occur more than once.
			ParticleHandler.Instance.AddBlockerParticle(blockers[i].Type, blockers[i].GravityParticleName);
		}
	}

	public IEnumerator GetEnumerator()
	{
		return blockers.GetEnumerator();
	}

	//used to add new set of blockers
	public void AddObstacles(GravityBlocker[] newblockers)
	{
		int startIdx = 0;

		// With no list yet, the list overload builds it; otherwise the new blockers are appended
		// one by one so existing entries are kept.
		if (blockers == null)
		{
			AddBlockerToList(new List<GravityBlocker>(newblockers));
		}
		else
		{
			// Normalizing restarts at the old last index; for example, with 5 blockers and 2 new
			// ones, startIdx is 4 and indices 4 to 6 are renamed blocker_5 to blocker_7.
			startIdx = blockers.Count - 1;

			for (int i = 0; i < newblockers.Length; ++i)
			{
				AddBlockerToList(newblockers[i]);
			}
		}

		NormalizeBlockers(startIdx);
	}

	void NormalizeSingleBlocker(GravityBlocker blocker)
	{
		// Uses the list count before the blocker is added, unlike NormalizeBlockers, which names
		// by index plus one.
		blocker.gameObject.name = "blocker_" + blockers.Count;
		blocker.gameObject.transform.parent = transform;
	}

	void NormalizeBlockers(int startIdx)
	{
		for (int i = startIdx; i < blockers.Count; i++)
		{
			// Objects whose name contains "boss" keep their name; all others are renamed by
			// position and reparented under this handler.
			if (!blockers[i].gameObject.name.Contains("boss"))
				blockers[i].gameObject.name = "blocker_" + (i + 1);

			blockers[i].gameObject.transform.parent = transform;

			if (blockers[i].IsImpurity)
			{
				// Impurities bind to the tile they sit on, which TouchedTileInBlocker later
				// matches against touched tiles.
				blockers[i].SetupAttachedTile();
			}
		}
	}

	public void TouchedTileInBlocker(List<GravityTouchElement> touchedElements)
	{
		// Only impurities can be hit through their attached tile, so the candidate list is
		// narrowed to them first.
		List<GravityBlocker> impurityList = new List<GravityBlocker>();

		for (int i = 0; i < blockers.Count; ++i)
		{
			GravityBlocker blocker = blockers[i];
			if (blocker.IsImpurity)
			{
				impurityList.Add(blocker);
			}
		}

		for (int i = 0; i < touchedElements.Count; ++i)
		{
			for (int k = 0; k < impurityList.Count; ++k)
			{
				GravityTouchElement touchedTile = impurityList[k].GetAttachedObject();

				if (touchedTile == touchedElements[i])
				{
					impurityList[k].HitByTile();
					// Each touched tile hits at most one impurity, the first one in list order
					// attached to it.
					break;
				}
			}
		}
	}

	public List<Collider2D> GetHitBlockers(List<GravityTouchElement> touchedElements)
	{
		// Returns null, not an empty list, when nothing was touched.
		if (touchedElements.Count <= 0)
		{
			return null;
		}

		GravityTouchElement firstTileElement = touchedElements[0];
		TileData data = TileDataHandler.Instance.GetData(firstTileElement.GravityTileType);

		// The search radius is the first tile type's connect radius scaled by the root's x scale;
		// for example, 0.5 with a root scale of 2 gives 1.0 world units around each tile.
		float radius =  data.ConnectRadius * transform.root.localScale.x;
		List<Collider2D> collidersList = new List<Collider2D>();

		for (int i = 0; i < touchedElements.Count; ++i)
		{
			Vector3 position = touchedElements[i].transform.position;
			Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(position.x, position.y), radius);

			for (int k = 0; k < colliders.Length; ++k)
			{
				GravityBlocker gBlocker = colliders[k].gameObject.GetComponent<GravityBlocker>();

				// Each collider is kept once, even when several touched tiles overlap it, and only
				// if it carries a GravityBlocker.
				if (!collidersList.Contains(colliders[k]) && gBlocker != null)
				{
					collidersList.Add(colliders[k]);
				}
			}

		}

		return collidersList;
	}

	public void HitBlocker(List<GravityTouchElement> touchedElements)
	{
		if (touchedElements.Count <= 0)
		{
			return;
		}

		GravityTouchElement firstTileElement = touchedElements[0];
		TileData data = TileDataHandler.Instance.GetData(firstTileElement.GravityTileType);

		// Same neighbourhood search as GetHitBlockers, but here each found blocker is also
		// messaged and damaged.
		float radius =  data.ConnectRadius * transform.root.localScale.x;
		List<Collider2D> collidersList = new List<Collider2D>();

		for (int i = 0; i < touchedElements.Count; ++i)
		{
			Vector3 position = touchedElements[i].transform.position;
			Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(position.x, position.y), radius);

			for (int k = 0; k < colliders.Length; ++k)
			{
				GravityBlocker gBlocker = colliders[k].gameObject.GetComponent<GravityBlocker>();

				if (!collidersList.Contains(colliders[k]) && gBlocker != null)
				{
					collidersList.Add(colliders[k]);
				}
			}

		}

		for (int i = 0; i < collidersList.Count; ++i)
		{
			Collider2D collider2D = collidersList[i];
			// Marks every nearby blocker as hit by the combo before the damage pass below reads
			// the hit flags.
			collider2D.gameObject.SendMessage(COMBO_HIT_FUNCTION);
		}

		int totalScore = 0;

		int destroyedMinBlockers = 0;
		int destroyedImpurities = 0;
		int destroyedBlockers = 0;
		int processedBlockers = 0;
		int startIdx = blockers.Count;

		List<BlockerType> destroyedMinBlockerTypes = new List<BlockerType>();
		List<BlockerType> destroyedBlockerTypes = new List<BlockerType>();

		// Walks the list backwards from its starting length; the bounds check skips indices left
		// past the end if the list shrinks while blockers are being destroyed.
		for (int i = (startIdx - 1); i >= 0; i--)
		{
			if (i >= blockers.Count)
			{
				continue;
			}

			GravityBlocker obsData = blockers[i];

			if (!obsData.destroyable)
				continue;

			// The flags are checked as an if/else chain, so one blocker takes at most 1 hit per
			// combo even when several flags are set; bomb hits also reset its bomb counter.
			int hitCounter = 0;

			if (obsData.hitByBomb)
			{
				hitCounter++;
				obsData.HitByBombCounter = 0;
			}
			else if (obsData.hitByCombo)
			{
				hitCounter++;
			}
			else if (obsData.hitByTile)
			{
				hitCounter++;
			}

			if (hitCounter > 0)
			{
				processedBlockers++;
				obsData.OnBlockerHit();
			}

			// DamageBlocker is called even with zero hits; only a true result counts the blocker
			// as destroyed and scored.
			if (obsData.DamageBlocker(hitCounter))
			{
				int score = obsData.GetScore();
				totalScore += score;

				destroyedBlockerTypes.Add(obsData.Type);

				if (obsData.IsImpurity)
				{
					// Sickness impurities are excluded from the impurity count but still appear in
					// the obstacle types list.
					if (obsData.Type != BlockerType.IMPURITY_SICKNESS)
					{
						destroyedImpurities++;
					}
				}
				else
				{
					destroyedMinBlockerTypes.Add(obsData.Type);
					destroyedMinBlockers++;
				}

				if (obsData.Type == BlockerType.IMPURITY_CONTAGIOUS)
				{
					GamePlayMetrics.Instance.LogDiseaseDestroyed(1);
				}

				GravityEffectsHandler.Instance.CreateScoreEffect(score, obsData.transform.position);

				if (obsData.ObstacleBelongsToObjectives())
				{
					GravityEffectsHandler.Instance.GoalBlockerFX(obsData);
				}

                // The last position is updated before DestroyBlocker, while the object is still
                // valid.
                GamePlayVariables.UpdateLastPosition(obsData.gameObject);

                obsData.DestroyBlocker();
			}
		}

		GamePlayMetrics.Instance.LogBlockersDestroyed(destroyedMinBlockerTypes);
		GamePlayMetrics.Instance.LogObstaclesDestroyed(destroyedBlockerTypes);
		GamePlayMetrics.Instance.LogImpurityDestroyed(destroyedImpurities);

		if (totalScore > 0)
			GamePlayMetrics.Instance.AddScore(totalScore);

		collidersList.Clear();
		// Hit flags are cleared on every remaining blocker so the next combo starts from none set.
		ResetBlockerHitFlags();

		PlayBlockerSFX();
	}

	public void PlayBlockerSFX(float delay = 0f)
	{
		if (woodDestroy)
		{
			SoundManager.Instance.PlaySFX("wood_destroyed", delay, 1.0f);
		}

		if (woodDamage)
		{
			SoundManager.Instance.PlaySFX("wood_damaged", delay, 1.0f);
		}

		// Stone damage and stone destruction share a single sound, played once even when both
		// flags are set.
		if (stoneDamage || stoneDestroy)
		{
			SoundManager.Instance.PlaySFX("stone_damaged", delay, 1.0f);
		}

		if (impurityDamage)
		{
			SoundManager.Instance.PlaySFX("damage_impurity_sfx", delay, 1.0f);
		}

		if (impurityDestroy)
		{
			SoundManager.Instance.PlaySFX("destroy_impurity_sfx", delay, 1.0f);
		}

		if (webCollect)
		{
			SoundManager.Instance.PlaySFX("webcollect", delay, 1.0f);
		}

		if (gooCollect)
		{
			SoundManager.Instance.PlaySFX("goo_cleared", delay, 1.0f);
		}

		if (diamondCollect)
		{
			SoundManager.Instance.PlaySFX("diamond_collected", delay, 1.0f);
		}

		// All flags are cleared after playing, including the wood, stone and barrel collect flags,
		// which have no sound here.
		woodDamage = false;
		stoneDamage = false;
		impurityDamage = false;

		woodDestroy = false;
		stoneDestroy = false;
		impurityDestroy = false;

		webCollect = false;
		gooCollect = false;
		stoneCollect = false;
		barrelCollect = false;
		woodCollect = false;
		diamondCollect = false;
	}

	public void ResetBlockerHitFlags()
	{
		if (blockers != null)
		{
			for (int i = 0; i < blockers.Count; ++i)
			{
				blockers[i].ResetHitFlags();
			}
		}
	}

	public void RemoveBlocker(GravityBlocker blocker)
	{
		// Rotten meat is queued before anything else; its spawns are created later by
		// ExecuteDestroyedMeat.
		AddDestroyedMeat(blocker);

		if (blockers != null)
		{
			if (blocker.Type == BlockerType.IMPURITY_CONTAGIOUS)
			{
				contagionDestroyed = true;
			}
			else if (blocker.Type == BlockerType.AREA_DESTROYER)
			{
				// An area destroyer removed in the current scroll area triggers an explosion and
				// starts scrolling.
				AreaDestroyerTriggered(blocker.AreaId, blocker.transform.position);
			}

			blockers.Remove(blocker);
		}

		// The counter is incremented before the tutorial check, so only the first two removals
		// (counter values 1 and 2) post the destroyed-without-booster tutorial event.
		destroyedBlockersCounter++;
		ProcessTutorialBlockers(blocker);
	}

	/// <summary>
	/// Snapshots of destroyed rotten meat (settings plus world position) waiting to spawn sickness
	/// blockers.
	/// </summary>
	List<RottenMeatData> destroyedMeat;

	public void AddDestroyedMeat(GravityBlocker blocker)
	{
		if (blocker == null)
		{
			return;
		}

		if (blocker.Type == BlockerType.ROTTEN_MEAT)
		{
			// The settings are cloned and given the blocker's position so the data outlives the
			// destroyed object.
			RottenMeatSettings settings = blocker.gameObject.GetComponent<RottenMeatSettings>();
			RottenMeatData meatData = settings.Clone();
			meatData.position = blocker.transform.position;
			destroyedMeat.Add(meatData);
		}
	}

	/// <summary>
	/// Shared prefix for spawned sickness blocker names; it grows once per processed meat entry
	/// across calls.
	/// </summary>
	int destroyedMeatCounter;

	public void ExecuteDestroyedMeat()
	{
		for (int i = 0; i < destroyedMeat.Count; ++i)
		{
			destroyedMeatCounter++;
			// Every blocker spawned from one piece of meat is reparented, named with the same
			// counter and appended; only the first of each batch registers a particle.
			List<GravityBlocker> newBlockers = GravityBlockerUtils.RottenMeatDestroyed(destroyedMeat[i]);

			if (newBlockers != null)
			{
				for (int j = 0; j < newBlockers.Count; ++j)
				{
					GravityBlocker m = newBlockers[j];
					m.transform.parent = transform;
					m.name = destroyedMeatCounter + "_sicknessblocker";
					blockers.Add(m);

					if (j == 0)
					{
						ParticleHandler.Instance.AddBlockerParticle(m.Type, m.GravityParticleName);
					}
				}
			}
		}

		// Cleared afterwards, so each queued entry spawns only once.
		destroyedMeat.Clear();
	}

	void ProcessTutorialBlockers(GravityBlocker blocker)
	{
		if (destroyedBlockersCounter < 3)
		{
			Parameters p = new Parameters();

			if (blocker.IsImpurity)
			{
				p.PutExtra("event", (int) TutorialHandler.GameEvents.IMPURITY_DESTROYED_WITHOUT_BOOSTER);
			}
			else
			{
				p.PutExtra("event", (int) TutorialHandler.GameEvents.BLOCKER_DESTROYED_WITHOUT_BOOSTER);
			}

			p.PutExtra("amount", 1);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, p);
		}


		// Every rotten meat removal posts its own tutorial event, whatever the removal count.
		if (blocker.Type == BlockerType.ROTTEN_MEAT)
		{
			Parameters p = new Parameters();
			p.PutExtra("event", (int) TutorialHandler.GameEvents.DAMAGE_ROTTEN_MEAT);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, p);
		}
	}

	public GravityBlocker GetBlocker(Predicate<GravityBlocker> match)
	{
		return blockers.Find(match);
	}

	public bool HasBlockers()
	{
		// Throws if the list has never been built, since there is no null check here.
		return blockers.Count > 0;
	}

	public void OnBoosterDestroyBlocker(Parameters parameter)
	{
		// Both values default to false when the event omits them, which disarms the axe.
		bool triggered = parameter.GetBoolExtra("isTriggered", false);
		isRewardAvailableAxe = parameter.GetBoolExtra("rewardAvailable", false);

		boosterAxeActive = triggered;
	}

	public void TutorialBlockerClicked(GravityBlocker blocker)
	{
		Debug.Log("TutorialBlockerClicked");

		// Non-tutorial blockers are ignored; while a tutorial booster is active, only the blocker
		// whose tag matches the focused booster tag is accepted.
		if (blocker.isTutorialObject)
		{
			if (TutorialHandler.Instance.IsTutorialBoosterActive())
			{
				int tIdx = TutorialHandler.Instance.tagFocusedBooster;
				if (blocker.tutorialTag != tIdx)
				{
					return;
				}
			}

			BlockerClicked(blocker);

			Parameters p = new Parameters();
			p.PutExtra("event", (int) TutorialHandler.GameEvents.BLOCKER_DESTROYED_WITHOUT_BOOSTER);
			p.PutExtra("amount", 1);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, p);
		}
	}

	public void BlockerClicked(GravityBlocker blocker)
	{
		//block activation check
		GravityBoosterTracker axeTracker = GravityBoosterHandler.Instance.GetActiveTracker();

		// The click counts only when the active booster tracker is the axe; otherwise the axe flag
		// is dropped and an error sound plays.
		if (axeTracker == null || axeTracker.BoosterType != BoosterConstants.MainGameBoosterType.AXE)
		{
			boosterAxeActive = false;
			GravityBoosterHandler.PlayErrorSound();
			return;
		}
		//end of check

		if (blocker.IsBoss || blocker.Type == BlockerType.BANDIT)
		{
			GravityBoosterHandler.PlayErrorSound();
			return;
		}

		if (GamePlayVariables.HasScrollArea)
		{
			GravityBlocker areaDivider = GravityBlockerUtils.GetAreaDividerInArea(blockers, GamePlayVariables.currentScrollArea);

			if (areaDivider != null)
			{
				// In scrolling levels, blockers lower on screen than the current area's divider
				// are rejected; if the area has no divider, the check is skipped.
				if (blocker.transform.position.y < areaDivider.transform.position.y)
				{
					GravityBoosterHandler.PlayErrorSound();
					return;
				}
			}
			else
			{
				Debug.Log("No area divider in area " + GamePlayVariables.currentScrollArea);
			}
		}

		if (!GravityBoosterHandler.Instance.CheckActiveBoosterAvailable())
		{
			return;
		}

		SoundManager.Instance.PlaySFX("axe_swoosh", 0f, 1f);
		// The blocker is destroyed 0.3 seconds later, after the swoosh sound.
		StartCoroutine(DelayDestroyObjecstacleOnClick(blocker, 0.3f));
	}

	private IEnumerator DelayDestroyObjecstacleOnClick(GravityBlocker blocker, float delay)
	{
		yield return new WaitForSeconds(delay);

		// The area is recorded before destroying, so the area check at the end can tell whether
		// scrolling already moved on.
		int preClickAreaID = GravityInGame.GamePlayVariables.currentScrollArea;

		// 9999 is passed as the hit amount; nothing below runs unless DamageBlocker reports the
		// blocker destroyed.
		if (blocker.DamageBlocker(9999))
		{
			if (!isRewardAvailableAxe)
			{
				EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_FORCERESET);
			}

			bool hideBoosterHint = TutorialHandler.Instance.IsTutorialBoosterActive();

			GravityBoosterTracker axeTracker = GravityBoosterHandler.Instance.GetTracker(BoosterConstants.MainGameBoosterType.AXE);
			// The gold-deduct effect shows only when the axe tracker has no stock left and no
			// tutorial booster is active.
			if (axeTracker.TotalAmount == 0 && !hideBoosterHint)
			{
				GravityEffectsHandler.Instance.ShowGoldDeductFX(blocker.transform.position, 10);
			}

			// Free-booster usage is reported to analytics only in release builds, outside the
			// booster tutorial, and while the free count is above zero.
			if (AnalyticsManager.IsReleaseBuild && PlayerInventory.GetFreeBooster("InGameBoosterDestroyObstacle") > 0 && !TutorialHandler.Instance.IsTutorialBoosterActive())
			{
				int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
				AnalyticsManager.Instance.GetAnalytics().UsedFreeBooster(currentLevel, 1, PELRODORAnalytics.FreeBoosterUsedType.UserTriggered);
			}

			GravityBoosterHandler.Instance.UseActiveBooster();
			GamePlayMetrics.Instance.LogIngameBoosterUsed(BoosterConstants.MainGameBoosterType.AXE, hideBoosterHint);

			List<BlockerType> destroyedBlockers = new List<BlockerType>();
			destroyedBlockers.Add(blocker.Type);
			BlockerType bType = blocker.Type;

			if (blocker.IsImpurity)
			{
				if (blocker.Type != BlockerType.IMPURITY_SICKNESS)
				{
					GamePlayMetrics.Instance.LogImpurityDestroyed(1);
				}
			}
			else
			{
				GamePlayMetrics.Instance.LogBlockersDestroyed(destroyedBlockers);
			}

			GamePlayMetrics.Instance.LogObstaclesDestroyed(destroyedBlockers);

			int score = blocker.GetScore();
			// Score and position are read before DestroyBlocker so they stay usable afterwards for
			// the extra-score call.
			Vector3 blockerPos = blocker.transform.position;

			blocker.OnBlockerHit();
			PlayBlockerSFX();

			blocker.DestroyBlocker();

			if (bType == BlockerType.IMPURITY_CONTAGIOUS)
			{
				GamePlayMetrics.Instance.LogDiseaseDestroyed(1);
			}

			EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_BOOSTER_HUD_UPDATE);
			GamePlayMetrics.Instance.AddExtraScore(score, blockerPos);
			GameRules.Instance.GetObjectives().CheckComplete(true);

			// Skipped when the current scroll area changed during the steps above.
			if (preClickAreaID == GamePlayVariables.currentScrollArea)
			{
				CheckAreaBlockers();
			}

			if (blocker.ObstacleBelongsToObjectives())
			{
				GravityEffectsHandler.Instance.GoalBlockerFX(blocker);
			}
		}
		else
		{
			Debug.LogWarning("Could not destroy blocker");
		}
	}

	public void TouchFinished(int movesLeft = 0)
	{
		// The boss takes its turn only while more than one move remains; with the default of 0 it
		// never acts.
		if (bossElement != null && movesLeft > 1)
		{
			bossElement.PlayerTurnFinished();
		}

		CheckAreaBlockers();
	}

	public void CreateBossBlocker(GravityBoss boss)
	{
		Debug.Log("CreateBossBlocker()");

		for (int i = 0; i < boss.AttackAmount; ++i)
		{
			GravityBlocker objBlocker = null;

			if (bossReferenceBlocker != null)
			{
				// A scene template, when set, is preferred over the boss's own reference prefab;
				// the template copy is activated because it may be stored inactive.
				objBlocker = Instantiate(bossReferenceBlocker) as GravityBlocker;
				objBlocker.gameObject.SetActive(true);
			}
			else
			{
				objBlocker = Instantiate(boss.ReferenceBlocker) as GravityBlocker;
			}

			objBlocker.transform.parent = transform;
			objBlocker.transform.localScale = Vector3.one;

			// Damaging bosses drop each blocker 2 units above a random spawn position; other
			// bosses throw it from beside themselves.
			if (boss.allowDamage)
			{
				Vector3 position = GamePlayManager.Instance.GetTileHandler().GetRandomSpawnPosition();
				position.y += 2.0f;

				objBlocker.transform.localPosition = position;
			}
			else
			{
				Vector3 tpos = boss.transform.localPosition;
				// The spawn point shifts toward the centre; a boss at local x 0.4 spawns at x 0.3,
				// one at x -0.4 at x -0.3, both 0.15 higher.
				float xOffset = boss.transform.localPosition.x > 0.0f ? -0.1f :  0.1f;

				tpos.x += xOffset;
				tpos.y += 0.15f;

				objBlocker.transform.localPosition = tpos;

				GravityUtils.ApplyForce(boss.gameObject, objBlocker.gameObject, 60.0f);
			}

			NormalizeSingleBlocker(objBlocker);
			AddBlockerToList(objBlocker);

			ParticleHandler.Instance.AddBlockerParticle(objBlocker.Type, objBlocker.GravityParticleName);
		}
	}

	public void SetTrappedTile(GravityBoss boss)
	{
		// One ice box is placed per attack on a random untouched tile; if no tile is found, that
		// attack places nothing.
		for (int i = 0; i < boss.AttackAmount; ++i)
		{
			GravityTile tile = GravityTileUtils.GetRandomUntouchedTile();

			if (tile != null)
			{
				// AddBlocker already adds the blocker to the list.
				GravityBlocker obj = GamePlayManager.Instance.GetBlockerHandler().AddBlocker("obs_box_ice");
				obj.transform.position = tile.transform.position;
				obj.SetAttachedObject(tile);
			}
		}
	}

	public void ReturnUnusedBoosters()
	{
		Parameters parameter = new Parameters();
		parameter.PutExtra("boosterName", "InGameBoosterDestroyObstacle");
		// Reports boosterDestroyBlockerCounter as the unused axe amount under the destroy-obstacle
		// booster name.
		parameter.PutExtra("boosterAmount", boosterDestroyBlockerCounter);
		EventBroadcaster.Instance.PostEvent(EventNames.REPORT_UNUSED_BOOSTER, parameter);
	}

	public GameObject GetBlockerNear(Vector3 position)
	{
		return GravityBlockerUtils.FindNearestBlocker(position, blockers);
	}

	public GameObject GetTutorialBlocker(int tutorialTag)
	{
		for (int i = 0; i < blockers.Count; ++i)
		{
			if (blockers[i].isTutorialObject && blockers[i].tutorialTag == tutorialTag)
			{
				return blockers[i].gameObject;
			}
		}

		return null;
	}

	public string GetIcon(BlockerType obsType)
	{
		// Types never registered fall back to the "barrel" icon and log the missing type.
		string iconName = "barrel"; // default icon

		if (icons.ContainsKey(obsType))
		{
			iconName = icons[obsType];
		}
		else
		{
			Debug.Log("icons does not  contain " + obsType);
		}

		return iconName;
	}

	public void OnMoveCountChanged(Parameters parameters)
	{
		// Without scroll areas, contagion is looked up in area 0.
		int areaID =  GravityInGame.GamePlayVariables.HasScrollArea ? GravityInGame.GamePlayVariables.currentScrollArea : 0;

		List<GravityBlocker> availableContagions = GravityBlockerUtils.GetBlockerNearFreeTiles(blockers, BlockerType.IMPURITY_CONTAGIOUS, areaID);
		GravityBlocker parent = null;

		if (availableContagions != null && availableContagions.Count > 0)
		{
			// One contagious blocker that has free tiles nearby is chosen at random as the source
			// of this move's spread.
			int idx = UnityEngine.Random.Range(0, availableContagions.Count);
			parent = availableContagions[idx];
		}

		if (parent == null)
		{
			return;
		}

		ContagiousSettings contagiousSettings = parent.GetComponent<ContagiousSettings>();

		if (contagiousSettings == null)
		{
			return;
		}

		// A move during which contagion was removed or a boss infection added does not count; for
		// example, with SpreadRate 3 it takes three counted moves before the contagion spreads.
		if (!contagionDestroyed)
		{
			moveCounter++;
		}

		contagionDestroyed = false;

		if (moveCounter >= contagiousSettings.SpreadRate)
		{
			moveCounter = 0;

			// Spreading is also skipped while input is disallowed, and moveCounter is still reset
			// to zero.
			if (GamePlayManager.Instance.AllowInput())
			{
				List<GravityTile> allTileNear = GravityTileUtils.GetTilesCloseTo(parent.gameObject.transform.position);

				if (allTileNear.Count > 0)
				{
					bool contagionSpread = false;

					// Each of SpreadAmount rounds infects the first nearby tile that is in reach
					// and not blocked, then removes it from the candidates so one tile is not
					// picked twice.
					for (int i = 0; i < contagiousSettings.SpreadAmount; ++i)
					{
                        GravityTile parentTile = parent.GetAttachedObject().GetComponent<GravityTile>();

                        int chosenID = -1;

						for (int k = 0; k < allTileNear.Count; ++k)
						{
							GravityTile tile = allTileNear[k];

                            //add radious
                            float checkDist = (tile.ConnectRadius + parentTile.ConnectRadius) * 0.999999f;

							if (GravityHintUtils.IsBlockedByBlocker(parent.gameObject.transform.position, tile.transform.position))
							{
								continue;
							}

                            if (GravityUtils.DistanceCheck2D(parent.gameObject, tile.gameObject, checkDist))
                            {
                                GravityBlocker contagionBlocker = AddContagiousBlocker(parent.gameObject, tile);
                                blockers.Add(contagionBlocker);

                                chosenID = k;
                                contagionSpread = true;

                                break;
                            }
						}

						if (chosenID >= 0)
						{
							allTileNear.RemoveAt(chosenID);
						}
					}

					// Objective counters are refreshed once after all rounds, and only if at least
					// one tile was infected.
					if (contagionSpread)
					{
						GameRules.Instance.GetObjectives().UpdateRemoveItemCounters();
						EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
					}
				}
			}
		}
	}

	public void AddBossInfectionOnTile(GravityTile gTile)
	{
		// Each boss blocker adds one infection on the given tile, using the scene template if set,
		// otherwise that boss's own reference prefab.
		List<GravityBlocker> bossElements = GetBlockersOfType(BlockerType.BOSS);

		for (int i = 0; i < bossElements.Count; ++i)
		{
			GravityBlocker bossRefBlocker = null;

			if (bossReferenceBlocker != null)
			{
				bossRefBlocker = Instantiate(bossReferenceBlocker) as GravityBlocker;
			}
			else
			{
				GravityBoss gBoss = bossElements[i].gameObject.GetComponent<GravityBoss>();

				if (gBoss != null)
				{
					bossRefBlocker = Instantiate(gBoss.ReferenceBlocker) as GravityBlocker;
				}
			}

			if (bossRefBlocker != null)
			{
				GravityBlocker blocker = AddContagiousBlocker(bossRefBlocker.gameObject, gTile);

				if (blocker != null)
				{
					blocker.gameObject.AddComponent<GravityShakeElement>();
					// Setting the flag keeps this infection move from also advancing the normal
					// spread counter.
					contagionDestroyed = true;
					blockers.Add(blocker);

					GameRules.Instance.GetObjectives().UpdateRemoveItemCounters();
				}
			}
			else
			{
				Debug.Log("No reference blocker to add infection");
			}
		}
	}

	public GravityBlocker AddContagiousBlocker(GameObject refBlockerObj, GravityTile gTile)
	{
		if (refBlockerObj == null)
		{
			// With no reference object given, the contagious impurity prefab is loaded and
			// instantiated as the reference.
			refBlockerObj = Instantiate(Resources.Load("Prefabs/Obstacle/ObstructionElements/obs_impurity_contagious")) as GameObject;
			Debug.LogError("CreateGoo");
		}

		GravityBlocker contagiousBlocker = null;

		if (refBlockerObj != null)
		{
			SoundManager.Instance.PlaySFX("goo_spread", 0f, 1f);

			// The created blocker is not added to the list here; each caller appends it to the
			// blocker list itself.
			contagiousBlocker = GravityBlockerUtils.CreateContagion(refBlockerObj, gTile);

			if (contagiousBlocker != null)
			{
				contagionCounter++;
				contagiousBlocker.transform.parent = transform;
				contagiousBlocker.name = "addedContagion_" + contagionCounter;
				contagiousBlocker.gameObject.SetActive(true);
			}
		}

		return contagiousBlocker;
	}

	public void CheckAreaBlockers()
	{
		// Levels without scroll areas never scroll, so only scrolling levels are checked.
		if (!GamePlayVariables.HasScrollArea)
		{
			return;
		}

		int currentScrollArea = GamePlayVariables.currentScrollArea;
		bool remainingBlockersInLevel = GravityBlockerUtils.HasRemainingBlockersInLevel(blockers, currentScrollArea);

		// Once the current area has no blockers left, the background scroll event is posted.
		if (!remainingBlockersInLevel)
		{
			StartLevelScrolling();
		}
	}

	public void StartLevelScrolling()
	{
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_BACKGROUNDSCROLL);
	}

	public void AreaDestroyerTriggered(int destroyedAreaID, Vector3 position)
	{
		int currentArea = GamePlayVariables.currentScrollArea;

		// Only a destroyer in the area currently on screen explodes and scrolls; one in another
		// area is ignored.
		if (destroyedAreaID == currentArea)
		{
			SoundManager.Instance.PlaySFX("TNT_destroyed");
            GravityEffectsHandler.Instance.CreateBombExplosion(position, BombType.LINE_BOMB);

            StartLevelScrolling();
		}
        
    }

    /// <summary>
    /// Armed by the destroy-blocker booster event and cleared when a click finds the axe is not the
    /// active booster.
    /// </summary>
    public bool BoosterAxeActive
	{
		get
		{
			return boosterAxeActive;
		}

		set
		{
			boosterAxeActive = value;
		}
	}
}
