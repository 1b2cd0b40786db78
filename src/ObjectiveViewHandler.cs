/*
 * Redraws the objective display each time the objective-update event fires, showing the first
 * unfinished objective from the game rules. Each objective type maps to an implementor that draws
 * into a serialized view. Five of them share one slot array, so whenever the shown type changes
 * the map is rebuilt and every view hidden, and then only the current type's implementor updates.
 * When no objective remains, a countdown timer added in Start calls the last shown implementor's
 * MarkComplete after that implementor's delay. While out of moves, the views are hidden instead
 * and an achieved label is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveViewHandler : MonoBehaviour 
{
	public const string OBJECTIVE_DATA_KEY = "OBJECTIVE_DATA_KEY";
	public const string IS_IN_OUT_OF_MOVES_KEY = "IS_IN_OUT_OF_MOVES_KEY";

	/// <summary>
	/// Set in the inspector. When true, implementors fill their slots at once instead of counting
	/// down, and finishing all objectives shows the achieved label rather than starting the
	/// completion timer.
	/// </summary>
	[SerializeField]
	bool inOutOfMoves;

	// Reference of the parent element containing objective item prefabs i.e. Objective* prefabs
	// following 2 members are for Collectible Objective Type
	[SerializeField]
	private UIGrid collectCubeGrid;
	[SerializeField]
	private UIObjectiveSubView[] collectCubeListView;

	[SerializeField]
	private UIObjectiveSubView targetObjectiveView;

	[SerializeField]
	private UIObjectivesBossView bossObjectiveView;


	[SerializeField]
	LocalizedLabel achievedLabel;

	bool playCollectCubesSFX;
	bool playCollectObstaclesSFX;
	int impuritiesLeft;
	bool tutorialIgnoreBossHit;
	/// <summary>
	/// The type drawn most recently; its implementor is the one updated and the one the completion
	/// timer targets.
	/// </summary>
	ObjectiveType latestObjectiveType;

	/// <summary>
	/// Stays null until the first objective is shown or the out-of-moves completion path runs,
	/// which is why OnDestroy checks it for null.
	/// </summary>
	Dictionary<ObjectiveType,IObjectiveImplementor> objectiveViewMap;

	CountdownTimer countDownTimer;
	/// <summary>
	/// Forces the first VerifyObjectivesChanged call to build the map even when the read type
	/// equals the enum default held in latestObjectiveType.
	/// </summary>
	bool firstInitialized = true;

	#region Monobehaiour Overrides

	/// <summary>
	/// Registers for the update event and adds the timer component. The completion path of
	/// FormatObjectivesView uses that timer, so it relies on Start having run.
	/// </summary>
	void Start ()
	{
		EventBroadcaster.Instance.AddObserver (
			EventNames.ON_UPDATE_OBJECTIVE, FormatObjectivesView);	

		countDownTimer = gameObject.AddComponent<CountdownTimer>();
	}

	/// <summary>
	/// The observer is removed before the implementors are torn down so no late event reaches them.
	/// Each implementor's Destroy drops its view references, and the boss implementor also
	/// unregisters its tutorial events.
	/// </summary>
	void OnDestroy ()
	{
		EventBroadcaster.Instance.RemoveActionAtObserver (
			EventNames.ON_UPDATE_OBJECTIVE, FormatObjectivesView);

		if(objectiveViewMap!=null)
		{
			foreach(IObjectiveImplementor impl in objectiveViewMap.Values)
			{
				impl.Destroy ();
			}
			objectiveViewMap.Clear ();
		}
	}
	#endregion
	#region Public Utility Methods

	/// <summary>
	/// Replaces the map with new implementors, one per objective type. Each Initialize hides its
	/// own view, so right after this call no objective is visible. Add would throw on a repeated
	/// type, which cannot happen in a fresh dictionary.
	/// </summary>
	private void InitializeViewImplementors()
	{
		objectiveViewMap = new Dictionary<ObjectiveType, IObjectiveImplementor>();

		TargetScoreViewImplementor targetScoreView = new TargetScoreViewImplementor();
		targetScoreView.Initialize(targetObjectiveView);
		objectiveViewMap.Add(ObjectiveType.TARGET_SCORE, targetScoreView);

		BossViewImplementor bossView = new BossViewImplementor();
		bossView.Initialize(bossObjectiveView);
		objectiveViewMap.Add(ObjectiveType.DEFEAT_BOSS, bossView);

		DestroyObsImplementor destroyObsView = new DestroyObsImplementor();
		// The destroy, collect, cube, impurity and disease implementors all receive the same slot
		// array, so whichever one updates last decides what those slots show.
		destroyObsView.Initialize(collectCubeListView);
		objectiveViewMap.Add(ObjectiveType.DESTROY_BLOCKER, destroyObsView);

		CollectObjectImplementor collectObjView = new CollectObjectImplementor();
		collectObjView.Initialize(collectCubeListView);
		objectiveViewMap.Add(ObjectiveType.COLLECT_OBJECTS, collectObjView);

		CollectCubesImplementor collectCubesView = new CollectCubesImplementor();
		collectCubesView.Initialize(collectCubeListView);
		objectiveViewMap.Add(ObjectiveType.COLLECT_CUBES, collectCubesView);

		ClearImpuritiesImplementor clearImpView = new ClearImpuritiesImplementor();
		clearImpView.Initialize(collectCubeListView);
		objectiveViewMap.Add(ObjectiveType.CLEAR_IMPURITIES, clearImpView);

		RemoveDiseaseImplementor removeDiseaseView = new RemoveDiseaseImplementor();
		removeDiseaseView.Initialize(collectCubeListView);
		objectiveViewMap.Add(ObjectiveType.REMOVE_DISEASE, removeDiseaseView);
	}

	/// <summary>
	/// Event callback and public entry point. It hides the achieved label, reads the first
	/// unfinished objective, and then either runs the completion path or routes the objective to
	/// its implementor.
	/// </summary>
	public void FormatObjectivesView ()
	{
		if(achievedLabel!=null)
		{
			achievedLabel.gameObject.SetActive(false);
		}
		Dictionary<string,object>  tmpObjective = 
					GameRules.Instance.GetObjectives().GetFirstUnfinishedObjective();

		// An inactive object skips all drawing, though the achieved label has already been hidden
		// above.
		if (!gameObject.activeSelf)
		{
			return;
		}

		// A null result means no unfinished objective is left, so every objective is done.
		if(tmpObjective == null)
		{
			if(inOutOfMoves)
			{
				// Rebuilding hides every slot before the achieved label is shown.
				InitializeViewImplementors();
				if(achievedLabel!=null)
				{
					achievedLabel.gameObject.SetActive(true);
				}
			}
			else
			{
				// A single timer is shared, so it is set up only for the implementor of the
				// objective last shown.
				foreach(IObjectiveImplementor implementor in objectiveViewMap.Values)
				{
					// Only the implementor stored under latestObjectiveType passes, so this path
					// needs the map built by an earlier call that showed an objective. The timer
					// gets its delay first, then its callback is attached, and then it is started.
					if(implementor != objectiveViewMap[latestObjectiveType])
						continue;
					countDownTimer.SetupTimer(implementor.GetCompleteDelay());
					countDownTimer.onTimerEnded = implementor.MarkComplete;
					countDownTimer.StartTimer();
				}
			}

			// Repositions the grid so that slots which were just hidden or shown are laid out
			// again.
			collectCubeGrid.repositionNow = true;
			return;
		}

		// The type is stored boxed as an int, so it is unboxed to int first and then cast to the
		// enum. A boxed value of another numeric type would throw here.
		ObjectiveType objectiveType = (ObjectiveType)((int)tmpObjective[GravityObjective.OBJECTIVE_TYPE_KEY]);

		// The implementors read the objective dictionary and the out-of-moves flag back under
		// these same keys.
		Parameters setupParams = new Parameters();
		setupParams.PutObjectExtra(OBJECTIVE_DATA_KEY,tmpObjective);
		setupParams.PutExtra(IS_IN_OUT_OF_MOVES_KEY,inOutOfMoves);

		// Must run before the update below: it sets latestObjectiveType and may rebuild the map,
		// so the lookup reaches the implementor for the current type.
		VerifyObjectivesChanged(objectiveType);

		objectiveViewMap[latestObjectiveType].UpdateView(setupParams);
		collectCubeGrid.repositionNow = true;
	}

	/// <summary>
	/// Example: going from COLLECT_CUBES to DESTROY_BLOCKER rebuilds the map, hides all views and
	/// calls ShowView on the destroy implementor, which does nothing; its slots become visible only
	/// in its UpdateView. A repeated type leaves the map untouched, so implementor state such as
	/// the destroy implementor's diamond flag is kept.
	/// </summary>
	private void VerifyObjectivesChanged(ObjectiveType readObjectiveType)
	{
		if(readObjectiveType != latestObjectiveType || firstInitialized )
		{
			InitializeViewImplementors();

			foreach(IObjectiveImplementor implementor in objectiveViewMap.Values)
			{
				implementor.HideView();
			}

			objectiveViewMap[readObjectiveType].ShowView();

			firstInitialized = false;
		}
		// Updated on every call, whether or not the type changed.
		latestObjectiveType = readObjectiveType;
	}
	#endregion
}

/// <summary>
/// Drives the boss progress bar. Progress is the maximum limit minus the current limit, and
/// tutorial events can freeze the updates.
/// </summary>
public class BossViewImplementor : IObjectiveImplementor
{
	UIObjectivesBossView bossObjectiveView;
	/// <summary>
	/// While true, UpdateView leaves the boss bar as it is. TUTORIAL_BOSS_IGNORE sets it and
	/// TUTORIAL_BOSS_START clears it.
	/// </summary>
	bool tutorialIgnoreBossHit;
	/// <summary>
	/// Seconds the handler's timer waits before calling MarkComplete.
	/// </summary>
	float completeDelay = 1.25f;

	/// <summary>
	/// Hides the boss view at once, so ShowView must be called before the view appears.
	/// </summary>
	public void Initialize(object attachedView)
	{
		bossObjectiveView = (UIObjectivesBossView)attachedView;
		HideView();

		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_BOSS_IGNORE,IgnoreBossHit);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_BOSS_START,StartBossHit);
	}

	public void Destroy()
	{
		bossObjectiveView = null;
		tutorialIgnoreBossHit = false;
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_BOSS_IGNORE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_BOSS_START);
	}

	public void UpdateView(Parameters neededData)
	{
		Dictionary<string,object> tmpObjective = (Dictionary<string,object>)neededData.GetObjectExtra(ObjectiveViewHandler.OBJECTIVE_DATA_KEY);
		ObjectiveType objectiveType = (ObjectiveType)((int)tmpObjective[GravityObjective.OBJECTIVE_TYPE_KEY]);

		if(!tutorialIgnoreBossHit)
		{ 
			int currentLimit = (int)tmpObjective[GravityObjective.OBJECTIVE_CURRENT_LIMIT_KEY];
			int maxLimit = (int)tmpObjective[GravityObjective.OBJECTIVE_MAX_LIMIT_KEY];
			// Example: maxLimit 10 and currentLimit 3 give 7 on a bar out of 10.
			int bossCount = maxLimit - currentLimit;
			string bossSpriteName = "king";
			bossObjectiveView.SetIcon(bossSpriteName);
			bossObjectiveView.SetProgressBar(bossCount, maxLimit, objectiveType);
		}
	}

	public void IgnoreBossHit()
	{
		tutorialIgnoreBossHit =true;
	}

	public void StartBossHit()
	{
		Debug.Log("StartBossHit");
		tutorialIgnoreBossHit =false;
	}

	public void HideView()
	{
		bossObjectiveView.SetVisible(false);
	}

	public void ShowView()
	{
		bossObjectiveView.SetVisible(true);
	}

	/// <summary>
	/// Only a visible boss view is marked complete.
	/// </summary>
	public void MarkComplete()
	{
		if(bossObjectiveView.isVisible())
		{
			bossObjectiveView.BossMarkComplete ();
		}
	}

	public float GetCompleteDelay()
	{
		return completeDelay;
	}

	/// <summary>
	/// Coroutine form of the completion: it waits completeDelay seconds and then calls
	/// MarkComplete. It must be started as a Unity coroutine to run.
	/// </summary>
	public IEnumerator DelayObjectiveComplete()
	{
		yield return new WaitForSeconds(completeDelay);
		MarkComplete();
	}
}

/// <summary>
/// Shows the impurity objective in the first slot only, with the remaining count clamped at zero.
/// </summary>
public class ClearImpuritiesImplementor : IObjectiveImplementor
{
	UIObjectiveSubView[] collectCubeListView;
	float completeDelay = 1;

	public void Initialize(object attachedView)
	{
		collectCubeListView = (UIObjectiveSubView[])attachedView;
		HideView();
	}

	public void Destroy()
	{
		collectCubeListView = null;
	}

	public void UpdateView(Parameters neededData)
	{
		Dictionary<string,object> tmpObjective = (Dictionary<string,object>)neededData.GetObjectExtra(ObjectiveViewHandler.OBJECTIVE_DATA_KEY);
		ObjectiveType objectiveType = (ObjectiveType)((int)tmpObjective[GravityObjective.OBJECTIVE_TYPE_KEY]);
		bool isInOutOfMoves = neededData.GetBoolExtra(ObjectiveViewHandler.IS_IN_OUT_OF_MOVES_KEY,false);
		int currentLimit = (int)tmpObjective[GravityObjective.OBJECTIVE_CURRENT_LIMIT_KEY];
		int maxLimit = (int)tmpObjective[GravityObjective.OBJECTIVE_MAX_LIMIT_KEY];
		// Example: maxLimit 5 and currentLimit 7 give -2, which is clamped to 0 below.
		int bossCount = maxLimit - currentLimit;

		if(bossCount < 0)
		{
			bossCount =0;
		}

		// In normal play the slot counts down with a 0.9 delay; out of moves it is set at once.
		if(!isInOutOfMoves)
		{
			collectCubeListView[0].SetupSequencialDecrement(maxLimit,bossCount,0.9f);
		}
		else
		{
			collectCubeListView[0].SetupObjectivesInstantly(maxLimit,bossCount);
		}
		string icon = GamePlayManager.Instance.GetBlockerHandler().GetIcon(BlockerType.IMPURITY);
		collectCubeListView[0].SetIcon(icon);
	
		// If the slot has a parent grid, the grid is repositioned after the content changes.
		UIGrid uiGrid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
		if(uiGrid!=null)
		{
			uiGrid.Reposition();
		}
	}

	/// <summary>
	/// Hides every slot, while ShowView shows only slot 0.
	/// </summary>
	public void HideView()
	{
		for(int i=0;i<collectCubeListView.Length;i++)
		{
			collectCubeListView[i].SetVisible(false);
		}
	}

	public void ShowView()
	{
		collectCubeListView[0].SetVisible(true);
		UIGrid uiGrid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
		if(uiGrid!=null)
		{
			uiGrid.Reposition();
		}
	}

	public void MarkComplete()
	{
		// Only visible slots are marked.
		for (int cnt = 0; cnt < collectCubeListView.Length; cnt++) {
			if(collectCubeListView[cnt].isVisible())
			{
				collectCubeListView[cnt].MarkIfComplete ();
			}
		}
	}

	public float GetCompleteDelay()
	{
		return completeDelay;
	}
	
	public IEnumerator DelayObjectiveComplete()
	{
		yield return new WaitForSeconds(completeDelay);
		MarkComplete();
	}

}


/// <summary>
/// Shows one slot per tile key, in dictionary order, with the count left for that tile, and writes
/// the clamped count back into each counter.
/// </summary>
public class CollectCubesImplementor : IObjectiveImplementor
{
	UIObjectiveSubView[] collectCubeListView;
	int prevDeductValue;
	float completeDelay = 1.25f;

	public void Initialize(object attachedView)
	{
		collectCubeListView = (UIObjectiveSubView[])attachedView;
		HideView();
	}

	public void Destroy()
	{
		collectCubeListView = null;
	}

	public void UpdateView(Parameters neededData)
	{
		Dictionary<string,object> tmpObjective = (Dictionary<string,object>)neededData.GetObjectExtra(ObjectiveViewHandler.OBJECTIVE_DATA_KEY);
		ObjectiveType objectiveType = (ObjectiveType)((int)tmpObjective[GravityObjective.OBJECTIVE_TYPE_KEY]);

		Dictionary<TileType,TileCounter> tileCounterDict = (Dictionary<TileType,TileCounter>)tmpObjective[GravityObjective.OBJECTIVE_COUNTING_TILE_KEY];
		bool isInOutOfMoves = neededData.GetBoolExtra(ObjectiveViewHandler.IS_IN_OUT_OF_MOVES_KEY,false);
		

		int collectCubeIdx = 0;
		foreach(TileType key in tileCounterDict.Keys)
		{
			TileCounter counter = tileCounterDict[key];

			collectCubeListView[collectCubeIdx].SetVisible(true);

			// Example: limit 20 and current 23 give -3, which is clamped to 0 below and stored as
			// cubesLeft.
			int leftOver = counter.limit - counter.current;

			prevDeductValue = counter.current - prevDeductValue;

			if(counter.cubesLeft > leftOver)
			{
				counter.cubesLeft = leftOver;
			}
			
			// Whatever the check above did, cubesLeft ends equal to leftOver, which is clamped to
			// 0 further down.
			counter.cubesLeft = leftOver;
			
			if(leftOver < 0)
			{
				leftOver=0;
				counter.cubesLeft = leftOver;
			}
			
			if(!isInOutOfMoves)
			{
				collectCubeListView[collectCubeIdx].SetupSequencialDecrement(counter.limit,leftOver,1.25f);
			}
			else
			{
				collectCubeListView[collectCubeIdx].SetupObjectivesInstantly(counter.limit,leftOver);
			}

			// tileData must be non-null here. Matching is case-insensitive by substring in this
			// order, so any name matching none of the five tests gets the air icon, not only air
			// tiles.
			TileData tileData = TileDataHandler.Instance.GetData(key);
			if(tileData.Name.ToLower().Contains("fire"))
			{
				collectCubeListView[collectCubeIdx].SetIcon("ICON_FireDragon");
			}
			else if(tileData.Name.ToLower().Contains("water"))
			{
				collectCubeListView[collectCubeIdx].SetIcon("ICON_WaterDragon");
			}
			else if(tileData.Name.ToLower().Contains("lightning"))
			{
				collectCubeListView[collectCubeIdx].SetIcon("ICON_LightningDragon");
			}
			else if(tileData.Name.ToLower().Contains("ghost"))
			{
				collectCubeListView[collectCubeIdx].SetIcon("ICON_GhostDragon");
			}
			else if(tileData.Name.ToLower().Contains("fairy"))
			{
				collectCubeListView[collectCubeIdx].SetIcon("ICON_FairyDragon");
			}
			else
			{
				collectCubeListView[collectCubeIdx].SetIcon("ICON_AirDragon");
			}
			
			collectCubeIdx++;
		}
		
		UIGrid uiGrid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
		if(uiGrid!=null)
		{
			uiGrid.Reposition();
		}
	}

	public void HideView()
	{
		for(int i=0;i<collectCubeListView.Length;i++)
		{
			collectCubeListView[i].SetVisible(false);
		}
	}

	/// <summary>
	/// Does nothing, because the slots become visible in UpdateView.
	/// </summary>
	public void ShowView()
	{
	}

	/// <summary>
	/// Each slot gets exactly one call: visible slots are checked normally and hidden ones are
	/// forced.
	/// </summary>
	public void MarkComplete()
	{

		for (int cnt = 0; cnt < collectCubeListView.Length; cnt++) {

			if(collectCubeListView[cnt].isVisible())
			{
				collectCubeListView[cnt].MarkIfComplete ();
			}
			else
			{
				collectCubeListView[cnt].ForceMarkIfComplete ();
			}
		}
	}

	public float GetCompleteDelay()
	{
		return completeDelay;
	}
	
	public IEnumerator DelayObjectiveComplete()
	{
		yield return new WaitForSeconds(completeDelay);
		MarkComplete();
	}
}

/// <summary>
/// Shows one slot per collectible key with the amount left and the handler's icon; a null
/// dictionary marks all slots complete instead.
/// </summary>
public class CollectObjectImplementor : IObjectiveImplementor
{
	UIObjectiveSubView[] collectCubeListView;

	float completeDelay = 1.1f;

	public void Initialize(object attachedView)
	{
		collectCubeListView = (UIObjectiveSubView[])attachedView;
		HideView();
	}

	public void Destroy()
	{
		collectCubeListView = null;
	}

	public void UpdateView(Parameters neededData)
	{
		Dictionary<string,object> tmpObjective = (Dictionary<string,object>)neededData.GetObjectExtra(ObjectiveViewHandler.OBJECTIVE_DATA_KEY);
		ObjectiveType objectiveType = (ObjectiveType)((int)tmpObjective[GravityObjective.OBJECTIVE_TYPE_KEY]);
		Dictionary<CollectibleType,CollectibleCounter> collectibleCounterDict = (Dictionary<CollectibleType,CollectibleCounter>)tmpObjective[GravityObjective.OBJECTIVE_COUNTING_COLLECTIBLE_KEY];

		int collectCubeIdx = 0;
		// A null counter dictionary marks every slot complete and draws nothing.
		if(collectibleCounterDict==null)
		{
			for (int cnt = 0; cnt < collectCubeListView.Length; cnt++) {
				collectCubeListView[cnt].MarkIfComplete();
			}
			return;
		}
		foreach(CollectibleType key in collectibleCounterDict.Keys)
		{
			CollectibleCounter counter = collectibleCounterDict[key];
		
			// collectiblesLeft ends equal to GetAmountLeft, whatever the check below finds.
			int leftOver = counter.GetAmountLeft();
			if(counter.collectiblesLeft > leftOver)
			{
				counter.collectiblesLeft = leftOver;
			}
			
			counter.collectiblesLeft = leftOver;
			
			collectCubeListView[collectCubeIdx].SetVisible(true);
			
			// This implementor does not read the out-of-moves flag; it always uses the sequential
			// setup with zero delay.
			collectCubeListView[collectCubeIdx].SetupSequencialDecrement(counter.limit,counter.collectiblesLeft,0f);
			
			string icon = GamePlayManager.Instance.GetCollectibleHandler().GetIcon(key);
			collectCubeListView[collectCubeIdx].SetIcon(icon);
			
			collectCubeIdx++;
		}

		UIGrid uiGrid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
		if(uiGrid!=null)
		{
			uiGrid.Reposition();
		}
	}


	public void HideView()
	{
		for(int i=0;i<collectCubeListView.Length;i++)
		{
			collectCubeListView[i].SetVisible(false);
		}
	}

	public void ShowView()
	{
	}

	public void MarkComplete()
	{
		for (int cnt = 0; cnt < collectCubeListView.Length; cnt++) {
			if(collectCubeListView[cnt].isVisible())
			{
				collectCubeListView[cnt].MarkIfComplete ();
			}
		}
	}

	public float GetCompleteDelay()
	{
		return completeDelay;
	}
	
	public IEnumerator DelayObjectiveComplete()
	{
		yield return new WaitForSeconds(completeDelay);
		MarkComplete();
	}

}

/// <summary>
/// Shows one slot per blocker key, merging the wood and stone diamond kinds into one slot when both
/// appear.
/// </summary>
public class DestroyObsImplementor : IObjectiveImplementor
{
	UIObjectiveSubView[] collectCubeListView;
	/// <summary>
	/// Set on each UpdateView from the keys read, and false before the first update.
	/// </summary>
	bool hasDiamondObjective;
	float completeDelay = 1.1f;
	float animationDelay = 2.0f;


	
	public void Initialize(object attachedView)
	{
		collectCubeListView = (UIObjectiveSubView[])attachedView;
		HideView();
	}
	
	public void Destroy()
	{
		collectCubeListView = null;
	}
	
	public void UpdateView(Parameters neededData)
	{
		Dictionary<string,object> tmpObjective = (Dictionary<string,object>)neededData.GetObjectExtra(ObjectiveViewHandler.OBJECTIVE_DATA_KEY);
		ObjectiveType objectiveType = (ObjectiveType)((int)tmpObjective[GravityObjective.OBJECTIVE_TYPE_KEY]);
		Dictionary<BlockerType,ObstacleCounter> obstacleCounterDict = (Dictionary<BlockerType,ObstacleCounter>)tmpObjective[GravityObjective.OBJECTIVE_COUNTING_BLOCKER_KEY];
		bool isInOutOfMoves = neededData.GetBoolExtra(ObjectiveViewHandler.IS_IN_OUT_OF_MOVES_KEY,false);
		int collectCubeIdx = 0;

		if(obstacleCounterDict == null)
		{
			for (int cnt = 0; cnt < collectCubeListView.Length; cnt++) {
				collectCubeListView[cnt].MarkIfComplete();
			}
			return;
		}

		int limit=0;
		bool hasDiamonWoodObjective = false;
		bool hasDiamonStoneObjective = false;
		// This first pass only records which diamond kinds are present.
		foreach(BlockerType key in obstacleCounterDict.Keys)
		{
			hasDiamonWoodObjective = hasDiamonWoodObjective || key== BlockerType.DIAMOND_WOOD;
			hasDiamonStoneObjective = hasDiamonStoneObjective || key== BlockerType.DIAMOND_STONE;
		}
		hasDiamondObjective = hasDiamonWoodObjective || hasDiamonStoneObjective ? true : false;

		// The merged slot sums the amount left and the limits of the two diamond keys only.
		if(hasDiamonWoodObjective && hasDiamonStoneObjective)
		{
			Debug.Log("updating view - stone n wood");
			// Example: wood with limit 4 and 1 left plus stone with limit 6 and 2 left give one
			// slot at 3 of 10, using the wood icon.
			int leftOver=0;
			string icon = GamePlayManager.Instance.GetBlockerHandler().GetIcon(BlockerType.DIAMOND_WOOD);
			foreach(BlockerType key in obstacleCounterDict.Keys)
			{
				if(key != BlockerType.DIAMOND_WOOD && key != BlockerType.DIAMOND_STONE)
					continue;
				ObstacleCounter counter = obstacleCounterDict[key];
				leftOver += counter.GetAmountLeft();
				limit += counter.limit;
			}
			collectCubeListView[collectCubeIdx].SetVisible(true);
			if(!isInOutOfMoves)
			{
				collectCubeListView[collectCubeIdx].SetupSequencialDecrement(limit,leftOver,2.0f);
			}
			else
			{
				collectCubeListView[collectCubeIdx].SetupObjectivesInstantly(limit,leftOver);
			}
			collectCubeListView[collectCubeIdx].SetIcon(icon);
			collectCubeIdx++;
		}

		// Diamond keys are skipped only when both kinds are present, so a lone diamond kind gets
		// its own slot. The index continues after the merged slot, which is slot 0 when present.
		foreach(BlockerType key in obstacleCounterDict.Keys)
		{
			if(hasDiamonWoodObjective && hasDiamonStoneObjective  && 
			   (key== BlockerType.DIAMOND_STONE || key== BlockerType.DIAMOND_WOOD))
				continue;

			ObstacleCounter counter = obstacleCounterDict[key];
			
			int leftOver = counter.GetAmountLeft();
			if(counter.obstaclesLeft > leftOver)
			{
				counter.obstaclesLeft = leftOver;
			}
			
			// obstaclesLeft ends equal to GetAmountLeft, whatever the check above found.
			counter.obstaclesLeft = leftOver;
			
			collectCubeListView[collectCubeIdx].SetVisible(true);
			if(!isInOutOfMoves)
			{
				// Separate keys count down with a 0.9 delay, while the merged diamond slot uses
				// 2.0.
				collectCubeListView[collectCubeIdx].SetupSequencialDecrement(counter.limit,counter.GetAmountLeft(),0.9f);
			}
			else
			{
				// The instant path passes the counter's own limit, as the sequential path does.
				collectCubeListView[collectCubeIdx].SetupObjectivesInstantly(counter.limit,counter.GetAmountLeft());
			}
			
			string icon = GamePlayManager.Instance.GetBlockerHandler().GetIcon(key);
			collectCubeListView[collectCubeIdx].SetIcon(icon);
			collectCubeIdx++;
		}

		UIGrid uiGrid = collectCubeListView[0].transform.GetComponentInParent<UIGrid>();
		if(uiGrid!=null)
		{
			uiGrid.Reposition();
		}
	}
	

	public void HideView()
	{
		for(int i=0;i<collectCubeListView.Length;i++)
		{
			collectCubeListView[i].SetVisible(false);
		}
	}
	
	public void ShowView()
	{
	}
	
	public void MarkComplete()
	{
		for (int cnt = 0; cnt < collectCubeListView.Length; cnt++) {
			if(collectCubeListView[cnt].isVisible())
			{
				collectCubeListView[cnt].MarkIfComplete ();
			}
		}
	}
	
	/// <summary>
	/// Any diamond key in the last update selects the 2.0-second animation delay; otherwise the
	/// delay is 1.1 seconds.
	/// </summary>
	public float GetCompleteDelay()
	{
		return hasDiamondObjective ? animationDelay : completeDelay;
	}
	

	/// <summary>
	/// Picks its wait by the same rule as GetCompleteDelay.
	/// </summary>
	public IEnumerator DelayObjectiveComplete()
	{
		float customDelay = hasDiamondObjective ? animationDelay : completeDelay;
		yield return new WaitForSeconds(customDelay);
		MarkComplete();
	}
}
