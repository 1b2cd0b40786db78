/*
 * Decides, each time StartBalancing is called, whether difficulty balancing runs for the current
 * level, and passes the chosen rating to the difficulty handler. Awake stores the component in the
 * static instance and clears the active flag, and OnDisable clears both again. StartBalancing
 * reads the current level from the level progression manager. It stops on tutorial levels and on
 * levels up to DIFFICULTY_LEVEL_LIMIT. Otherwise it asks the rating component to calculate and
 * gives the handler either that rating or the inspector debug rating. OnGUI shows the active
 * rating only while the debug rating is on.
 */
using UnityEngine;
using LandaRen;

namespace Balancing
{
	//intent of balance manager is to handle data and keep track of when an event
	//happens to change to measure specific metrics
	
	public class BalanceManager : MonoBehaviour 
	{
		/***************** DATA VALUES ****************/
		[SerializeField]
		private bool
		USE_DEBUG_RATING;
		
		/// <summary>
		/// Rating given to the difficulty handler in place of the calculated one while
		/// USE_DEBUG_RATING is set.
		/// </summary>
		[SerializeField]
		private int
		DEBUG_RATING = 3;		
		
		[SerializeField]
		private BalanceMetricsHandler
		balanceMetrics;
		
		[SerializeField]
		private BalanceRating
		balanceRating;
		
		[SerializeField]
		private DifficultyHandler
		difficultyHandler;
		
		/********************** INSTANCE ***********************/
		private static BalanceManager
		instance = null;
		
		public static BalanceManager Instance
		{
			get { return instance; }
		}
		
		private enum
		ShowBalanceData { NONE, METRICS, RATING, MANAGER, DIFFICULTY, ANALYTICS }
		
		private ShowBalanceData
		shownBalanceData;	
		
		private int
		activeRating;
		
		private static bool
		balancingActive;
		
		public static bool
		BalancingActive
		{
			get
			{ return balancingActive; }
		}

		public const bool
		DEBUG_METRICS
			= true;

		public const int 
		DIFFICULTY_LEVEL_LIMIT
			= 20;			
		
		private void Awake()
		{
			instance = this;
			shownBalanceData = ShowBalanceData.NONE;
			balancingActive = false;
		}
		
		private void OnDisable()
		{
			instance = null;
			balancingActive = false;
		}

		private void Update()
		{
		}

		private void OnGUI()
		{
			if( USE_DEBUG_RATING )
				GUILayout.TextArea(
				"Balancing Metrics - DEBUG ON \n Ratings: "
				+ activeRating );
		}		

		public void StartBalancing()
		{
			int currentLevel
				= LevelProgressionManager.Instance.GetCurrentLevel();

			bool isTutorial
				= TutorialHandler.Instance.CheckIfTutorialLevel(currentLevel);

			// A tutorial level returns without touching the difficulty handler, so the handler
			// keeps whatever allowed state it had before.
			if( isTutorial )
			{
				balancingActive = false;
				return;
			}
			
			// Levels 1 through 20 skip balancing and also forbid difficulty changes; for example,
			// level 20 returns here and level 21 goes on.
			if( currentLevel <= DIFFICULTY_LEVEL_LIMIT )
			{
				balancingActive = false;
				difficultyHandler.SetDifficultyAllowed( false );
				
				return;
			}
			
			balancingActive = true;
			
			balanceRating.CalculateRating();
			
			activeRating = balanceRating.Rating;
			
			if( USE_DEBUG_RATING )
			{
				activeRating = DEBUG_RATING;
				difficultyHandler.SetBalanceRating( DEBUG_RATING );
				difficultyHandler.SetDifficultyAllowed( true );
			}
			else
			{
				difficultyHandler.SetBalanceRating(
					balanceRating.Rating );
				
				// Without the debug override, difficulty changes are allowed only when the metrics
				// handler reports enough metrics.
				difficultyHandler.SetDifficultyAllowed(
					balanceMetrics.HasEnoughMetrics );
			}
		}
		
		public DifficultyHandler GetDifficultyHandler()
		{
			return difficultyHandler;
		}		
	}
}
