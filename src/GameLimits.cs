/*
 * Enforces a level's time or move limit through child GravityItemCounter objects and reports when
 * the limit runs out. SetupLimits builds one counter per limit entry and hooks its onLimitReached
 * callback. Update advances the time counter by frame time, while MovePerformed counts moves one
 * at a time. When a counter reaches its limit, game moves are ended and a limit-reached event is
 * posted, either at once or after a short CountdownTimer delay. A purchase-extend event restores
 * moves and raises the remaining limit. Wherever both counters exist, the time limit takes
 * precedence.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameLimits : PausableObject
{

	public const int FEW_MOVES_TRIGGER = 3;

	public const string TIME_LIMIT_NAME = "GAME_TIME_STRING";
	public const string MOVE_LIMIT_NAME = "GAME_MOVES_STRING";

	[SerializeField]
	private GravityItemCounter timeLimit = null;

	[SerializeField]
	private GravityItemCounter movesLimit = null;

	private CountdownTimer endTimer = null;
	/// <summary>
	/// Chooses in MoveLimitReached between a delayed post and an immediate one. SetupLimits sets it
	/// true, MovePerformed updates it, and PostGameLimitReached clears it.
	/// </summary>
	private bool moveIsPlayerTrigerred = false;

	private bool isStarted = false;
	public bool IsStarted {
		get {
			return isStarted;
		}
		set {
			isStarted = value;
		}
	}

	public bool HasTimeLimit() {
		return timeLimit != null;
	}

	public bool HasMovesLimit() {
		return movesLimit != null;
	}

	/// <summary>
	/// When both counters exist, only time left is checked and moves left are ignored. With neither
	/// counter, the result is false.
	/// </summary>
	public bool IsFinished() {
		bool isFinish = false;
		if( HasTimeLimit() ) {
			isFinish = TimeLeft <= 0;
		}
		else if( HasMovesLimit() ) {
			isFinish = MovesLeft <= 0;
		}		
		return isFinish;
	}

	public int MovesLeft {
		get {
			int moves = 0;
			if(HasMovesLimit()) {
				moves = movesLimit.CurrentInt;
			}
			return moves;
		}
	}


	/// <summary>
	/// Precondition: a moves limit exists. Unlike MovesLeft, there is no HasMovesLimit check here.
	/// </summary>
	public int MovesUsed {
		get {
			return movesLimit.StartInt - movesLimit.CurrentInt;
		}
	}

	/// <summary>
	/// Same subtraction as MovesUsed, but measured against the counter's InputCurrentInt instead of
	/// CurrentInt.
	/// </summary>
	public int InputMovesUsed {
		get {
			return movesLimit.StartInt - movesLimit.InputCurrentInt;
		}
	}

	public float TimeLeft {
		get {
			float timeLeft = 0;
			if(HasTimeLimit()) {
				timeLeft = timeLimit.Current;
			}
			return timeLeft;
		}
	}

	public float TotalTime {
		get {
			float totalTime = 0.0f;
			if(HasTimeLimit()) {
				totalTime = timeLimit.Limit;
			}
			return totalTime;
		}
	}

	public override void Pause() {
		base.Pause();
	}
	
	public override void UnPause() {
		base.UnPause();
	}

	/// <summary>
	/// Hooks the callbacks for counters assigned in the inspector. Counters created at runtime get
	/// their callbacks in SetupLimits.
	/// </summary>
	void Awake() {
		if( HasTimeLimit() ) {
			timeLimit.onLimitReached = TimeLimitReached;
		}
	
		if( HasMovesLimit() ) {
			movesLimit.onLimitReached = MoveLimitReached;
		}
	}

	void Start() {
		// Added in Start and removed in OnDestroy, so purchases extend the limit only while this
		// component exists.
		EventBroadcaster.Instance.AddObserver(EventNames.ON_SUCCESSFUL_PURCHASE_EXTEND, OnSuccessfulPurchaseLimit);
	}

	void OnDestroy() {
		EventBroadcaster.Instance.RemoveObserver (EventNames.ON_SUCCESSFUL_PURCHASE_EXTEND);
	}

	void Update()
	{
		// Time advances only when all four conditions hold. During Pause or Stopped, for example,
		// the remaining time is frozen.
		if( !IsPaused && HasTimeLimit() && isStarted && GamePlayManager.Instance.StateMachine.InInGameState() ) {
			timeLimit.UpdateCurrentValue(Time.deltaTime);
		}
	}

	public void SetupLimits(GravityLimitsData data) {
		foreach(GravityLimitsData.LimitData limitData in data.limitData) {
			// limitType 1 builds a moves counter and every other value builds a time counter. A
			// later entry of the same kind replaces the reference to the earlier counter.
			if(limitData.limitType == 1) {
				GameObject movesLimitObj = new GameObject("MovesLimit");
			    GravityUtils.SetParent(movesLimitObj,this.gameObject);
			    movesLimit = movesLimitObj.AddComponent<GravityItemCounter>();

				int levelNumber = LevelProgressionManager.Instance.GetCurrentLevel();
				// The extra moves are added to limitData itself before Setup, so the data object
				// keeps the increased value after this call.
				int moreMovesInLevel = MoreMovesUtil.GetAndConsumeMoreMovesOfLevel(levelNumber);
				limitData.limitValue += moreMovesInLevel;

				if(LandaRen.TutorialUtils.AllowExtrasForBoosterLevel()) {
					limitData.limitValue += LandaRen.TutorialUtils.GetExtraMovesForBoosterLevel();
				}

			    movesLimit.Setup(limitData);
				movesLimit.onLimitReached = MoveLimitReached;
				
				// Starts true, so a limit reached before any MovePerformed call still takes the
				// delayed path.
				moveIsPlayerTrigerred = true;
				GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.MOVES_LIMIT, movesLimit.LimitInt);
			}
			else {
				GameObject timeLimitObj = new GameObject("TimeLimit");
			    GravityUtils.SetParent(timeLimitObj,this.gameObject);
			    timeLimit = timeLimitObj.AddComponent<GravityItemCounter>();
			    timeLimit.Setup(limitData);
				timeLimit.onLimitReached = TimeLimitReached;
			}
		}
	}

	public void MovePerformed(bool playerTriggered = true) {
			if( HasMovesLimit() ) {
				// The flag changes only while moves remain. Once the counter reads 0, further
				// calls leave it as set by the last move made while moves remained.
				if(movesLimit.CurrentInt > 0) {
					moveIsPlayerTrigerred = playerTriggered;
				}
				movesLimit.UpdateCurrentValue(1);					
		
				if(GamePlayManager.Instance.AllowInput()) {
					// Example: with limit 20 and 17 left, 3 moves used is reported.
					int move = movesLimit.LimitInt - movesLimit.CurrentInt;
					GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.MOVES_USED, move);
					// Fires only when exactly 3 moves remain, so it shows at most once as the
					// count passes that value.
					if(movesLimit.CurrentInt == FEW_MOVES_TRIGGER) {
						GravityEffectsHandler.Instance.ShowFewMovesLeft();
					}
				}
				
				UpdateGameHud();
			}

	}

	public void TimeLimitReached()
	{
		GamePlayManager.Instance.EndGameMoves();
		
		Parameters param = new Parameters();
		param.PutExtra("type","time");
		param.PutExtra("message","Times Up!");
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_GAMELIMIT_REACHED,param);
	}

	public void MoveLimitReached()
	{
	    GamePlayManager.Instance.EndGameMoves();
		
		int bombCount = GamePlayManager.Instance.GetBombHandler().GetBombCount();

		Parameters param = new Parameters();
		param.PutExtra("type","moves");
		param.PutExtra("message","Out of moves!");
		param.PutExtra("bombCount",bombCount);
		
		// The timer is created lazily the first time and then reused, e.g. when an extended limit
		// runs out again.
		if(endTimer == null) {
			GameObject gTimer = new GameObject("endTimer");
		    gTimer.transform.parent = this.transform;
		    endTimer = gTimer.AddComponent<CountdownTimer>();
		}

		// Bombs left take precedence, and the bombs event goes out after 0.5s. Otherwise a
		// player-triggered last move waits 0.75s, or 3s with falling collectibles, or 4s while
		// scrolling; the scrolling check overrides the 3s. A move that was not player-triggered
		// posts at once.
		if(bombCount > 0) {
			endTimer.onTimerEnded = PostGameLimitReachedWithBombs;
			endTimer.SetupTimer(0.5f);
			endTimer.StartTimer();
		}
		else if(moveIsPlayerTrigerred) {
			endTimer.onTimerEnded = PostGameLimitReached;
			float waitTime = 0.75f;
			if(GamePlayManager.Instance.GetCollectibleHandler().HasFalllingCollectibles()) {
				waitTime = 3.0f;
				Debug.Log("Has Falling Collectibles, delay "+waitTime);
			}
			if(GamePlayVariables.IsScrolling) {
				Debug.Log("Level Is Scrolling");
				waitTime = 4.0f;
			}

			endTimer.SetupTimer(waitTime);
			endTimer.StartTimer();
		}
		else {
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_GAMELIMIT_REACHED,param);
		}
	}
	
	public void PostGameLimitReached(){
		// Cleared so that a later limit hit from a non-player move posts without delay.
		moveIsPlayerTrigerred = false;

		int bombCount = GamePlayManager.Instance.GetBombHandler().GetBombCount();
		
		Parameters param = new Parameters();
		param.PutExtra("type","moves");
		param.PutExtra("message","Out of moves!");
		param.PutExtra("bombCount",bombCount);

		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_GAMELIMIT_REACHED,param);
	}

	public void PostGameLimitReachedWithBombs(){
		int bombCount = GamePlayManager.Instance.GetBombHandler().GetBombCount();
		
		Parameters param = new Parameters();
		param.PutExtra("type","moves");
		param.PutExtra("message","Out of moves!");
		param.PutExtra("bombCount",bombCount);
		
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_GAMELIMIT_REACHED_WITH_BOMBS,param);
	}
	
	public string LimitsName {
		get {
			if(HasTimeLimit()) {
				return TIME_LIMIT_NAME;
			}
			return MOVE_LIMIT_NAME;
		}
	}

	public int StartValue {
		get {
			if(HasTimeLimit()) {
				return timeLimit.StartInt;
			}
			return movesLimit.StartInt;
		}
	}

	public int CurrentValue {
		get {
			 if(HasTimeLimit()) {
		  		// Truncates the float; e.g. 12.8 seconds left is reported as 12.
		  		return (int)(TimeLeft);
		  	}
			return MovesLeft;
		}
	}

	public int InputCurrentValue {
		get {
			// Precondition: a moves limit exists. This reads the counter directly.
			return movesLimit.InputCurrentInt;
		}
	}

	#region item effects
	
	public const string ADDED_NEW_VALUE_KEY = "ADDED_NEW_VALUE_KEY"; //use if adding on new values..
	public void OnSuccessfulPurchaseLimit(Parameters parameters) {
		// A missing key yields 0, so the purchase restores game moves without raising the limit.
		int newValue = parameters.GetIntExtra(ADDED_NEW_VALUE_KEY, 0);

		Debug.LogWarning("SUCCESSFUL PURCHASE LIMIT!");
		GamePlayManager.Instance.RestoreGameMoves();

		if(timeLimit != null) {
			int currTime = timeLimit.CurrentInt;
			// Example: 0 left plus 5 purchased calls SetLimits(5, 5).
			int newTime = currTime + newValue;
			timeLimit.SetLimits(newTime, newTime);
		}
		else {
			int currMove = movesLimit.CurrentInt;
			int newMove = currMove + newValue;
			movesLimit.SetLimits(newMove, newMove);
			UpdateGameHud();
		}
	}
	
	#endregion

	/// <summary>
	/// Skips the minus-moves effect while stopped or during a tutorial, but always posts both
	/// move-count events. It reads movesLimit, so a moves limit must exist.
	/// </summary>
	public void UpdateGameHud()
	{
		if(!GamePlayManager.Instance.StateMachine.InStopGameState()
		   && !LandaRen.TutorialHandler.Instance.IsTutorialActive()) {
			GameObject limit = GameObject.FindGameObjectWithTag("InGameMoves");
			if(limit != null) {
				GravityEffectsHandler.Instance.CreateMinusMovesEffect(limit.transform.position);
			}
		}

		Parameters param = new Parameters();
		param.PutExtra(GameHudScreen.MOVE_COUNT_KEY, movesLimit.CurrentInt);

		EventBroadcaster.Instance.PostEvent (EventNames.ON_MOVES_COUNT_CHANGED,param);
		EventBroadcaster.Instance.PostEvent (EventNames.ON_MOVES_COUNT_CHANGED_HUDUPDATE,param);
	}
}
