/*
 * Holds static gameplay values shared across the game: level numbers, score, moves, time, effect
 * toggles, gravity, blocker icons, bomb requirements, scroll position and the last interacted
 * position. Reset restores the per-level values when a level starts. It also raises LatestLevel to
 * the last unlocked level when the progression manager exists. SetPerformance turns particle
 * effects off on low-memory devices.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GravityInGame
{
	public static class GamePlayVariables {

		private static bool usingEditorTesting = false;

		public static bool EditorTesting {
			get {
				return GamePlayVariables.usingEditorTesting;
			} 
			set {

				// Whatever value is given, the setter stores false and writes 0 to the
				// editorTesting PlayerPrefs key.
				GamePlayVariables.usingEditorTesting = false;
				int editorFlag = GamePlayVariables.usingEditorTesting ? 1 : 0;
				
				PlayerPrefs.SetInt( "editorTesting", editorFlag );
			}
		}
		
		private static int level = 0;
		public static int Level {
			get {
				return GamePlayVariables.level;
			}
		}

		private static int latestLevel = 0;
		public static int LatestLevel {
			get {
				return GamePlayVariables.latestLevel;
			}
		}

		/// <summary>
		/// Score, moves and time left have only getters, and in this class they change only in
		/// Reset.
		/// </summary>
		private static int score = 0;
		public static int Score {
			get {
				return GamePlayVariables.score;
			}
		}

		private static int moves = 0;
		public static int Moves {
			get {
				return GamePlayVariables.moves;
			}
		}

		private static float timeleft = 0f;
		public static float TimeLeft {
			get {
				return GamePlayVariables.timeleft;
			}
		}

		private static bool allowPhysicsEffects = true;
		public static bool AllowPhysicsEffects {
			get {
				return GamePlayVariables.allowPhysicsEffects;
			}
		}

		private static bool allowParticleEffects = true;
		public static bool AllowParticleEffects {
			get {
				return GamePlayVariables.allowParticleEffects;
			}
		}

		private static bool allowAnimationEffects = true;
		public static bool AllowAnimationEffects {
			get {
				return GamePlayVariables.allowAnimationEffects;
			}
		}

		public static void SetPerformance() {

			int memSize = SystemInfo.systemMemorySize;

			// systemMemorySize is in megabytes. A 512 MB device turns particles off, while a 1024
			// MB device keeps them on.
			if(memSize <= 512) {
				allowParticleEffects = false;
			}
		
		}

		public static Vector2 gravity;
		public static bool SimulationActive = false;

		private static Dictionary<BlockerType,string> blockerIcons;
		public static string BlockerIcon(BlockerType btype)
		{
			// Falls back to barrel when no map has been set or the type has no entry.
			string icon = "barrel";

			if(blockerIcons != null)
			{
				if(blockerIcons.ContainsKey(btype))
				{
					icon = blockerIcons[btype];
				}
			}

			return icon;
		}

		public static void SetBlockerIcons(Dictionary<BlockerType,string> icons)
		{
			// Keeps the caller's dictionary reference, so later changes to it affect lookups until
			// Reset sets it to null.
			blockerIcons = icons;
		}

		public static bool BombColorExploded = false;

		public static float CubeConnectionDistance {
			get {
				return cubeConnectionDistance;
			}
			set {
				cubeConnectionDistance = value;
			}
		}

		public static int BombMinCubeRequirement = 5;
		public static int[] BombCubeRequirements = new int[5] { 4,5,6, 99, 7};
		public static int[] BombLevelRequirements = new int[5] { 2,9,11, 999, 10};
		private static float cubeConnectionDistance = 1.26f;

		public static Vector3 lastInteractedElementPosition;
		public static void UpdateLastPosition(GameObject gObj)
		{
			// A null object is ignored, and the previous position is kept.
			if(gObj != null) {
				GamePlayVariables.lastInteractedElementPosition = gObj.transform.position;
			}
		}

		public static void UpdateLastPosition(Vector3 pos)
		{
		    GamePlayVariables.lastInteractedElementPosition = pos;
		}

		public static int currentScrollArea = 1;
		public static float currentScrollY = -5;

		public static int maxScrollArea = 1;
		
		public static bool IsScrolling = false;

		public static Vector3 lastDividerPosition = Vector3.zero;

		public static bool HasScrollArea {
			get {
				// maxScrollArea defaults to 1, so a level has a scroll area only once it is set
				// higher, e.g. 2.
				return maxScrollArea > 1;
			}
		}

		public static List<Vector3> starScreenPositions;
		public static List<int> starScores;

		public static void LogContent() {
			string log = string.Empty;
			
			log += "level "+GamePlayVariables.Level+"\n";
			log += "score "+GamePlayVariables.Score+"\n";
			log += "moves "+GamePlayVariables.Moves+"\n";
			log += "time "+GamePlayVariables.TimeLeft+"\n";
		}
		
		public static void Reset(int currentLevel = 0) {
			GamePlayVariables.level = currentLevel;
			// Starts at the played level and is raised below if a higher level is unlocked.
			// Example: replaying level 3 with level 8 unlocked gives LatestLevel 8.
			GamePlayVariables.latestLevel = GamePlayVariables.level;

			GamePlayVariables.score = 0;
			GamePlayVariables.moves = 0;
			GamePlayVariables.timeleft = 0;

			blockerIcons = null;

			currentScrollArea = 1;
			maxScrollArea = 1;
			currentScrollY = -5;
			IsScrolling = false;
	
			if(LevelProgressionManager.Instance != null) {
				int lastUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel();
				if(lastUnlocked > GamePlayVariables.latestLevel) {
					GamePlayVariables.latestLevel = lastUnlocked;
				}
			}

			// Gravity is restored to (0, -18) on every reset.
			GamePlayVariables.gravity = new Vector2(0, -18);

			usingEditorTesting = false;

		}

	}
}
