/*
 * Checks three bundle identifiers, one per method, by passing each to HasApplication on the
 * instance from AppDetection.GetInstance and returning its answer unchanged.
 */
using UnityEngine;

public class QuestUtils  {

	// DATA FOR LAUNCHING APP FROM APP STORE /////////////////
	public const string JUICE_CUBES_BUNDLE_ID = "ppl.unity.juicecubesbeta";
	public const string JUNGLE_CUBES_BUNDLE_ID = "ppl.unity.junglecubes";
	public const string DRAGON_CUBES_BUNDLE_ID = "ppl.unity.dragoncubes"; 

	public static bool HasJuiceCubes()
	{
		bool hasJuiceCubes = AppDetection.GetInstance().HasApplication(JUICE_CUBES_BUNDLE_ID);
		return hasJuiceCubes;
	}

	public static bool HasJungleCubes()
	{
		bool hasJungleCubes = AppDetection.GetInstance().HasApplication( JUNGLE_CUBES_BUNDLE_ID );
		return hasJungleCubes;
	}

	public static bool HasDragonCubes()
	{
		bool hasDragonCubes = AppDetection.GetInstance().HasApplication( DRAGON_CUBES_BUNDLE_ID );
		return hasDragonCubes;
	}

}
