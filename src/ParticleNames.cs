/*
 * Collects particle resource names as constants, some with a subfolder prefix such as "Cubes/".
 * Two lookups map cube and obstacle effect enums to their names. Any value without a mapping,
 * including NONE, yields an empty string.
 */
using UnityEngine;
using System;

public class ParticleNames
{
	public const string STAR_PARTICLE = "StarParticle";
	/// <summary>
	/// Slash-separated names point into subfolders beneath the folder they are loaded from.
	/// </summary>
	public const string YELLOW_CIRCLE = "Cubes/YellowCircle";
	
	public const string TILE_FLY_BLUE = "Cubes/BlueFlyParticle";
	public const string TILE_FLY_GREEN = "Cubes/GreenFlyParticle";
	public const string TILE_FLY_ORANGE = "Cubes/OrangeFlyParticle";
	public const string TILE_FLY_PINK = "Cubes/PinkFlyParticle";
	public const string TILE_FLY_PURPLE = "Cubes/PurpleFlyParticle";
	public const string TILE_FLY_YELLOW = "Cubes/YellowFlyParticle"; 

	public const string TILE_BURSTS = "Cubes/ConnectParticleBurst";

	public const string OBS_HINT = "HintingObstaclesParticleBurst";

	public const string CONFETTI = "ConfettiParticle";

	/// <summary>
	/// Maps bomb explosions to their "Bombs/" names; NONE and unknown values return String.Empty.
	/// </summary>
	public static string GetCubePartricleId(CubeParticles cubePart)
	{
		switch(cubePart)
		{
		case CubeParticles.AREA_BOMB_EXPLODE :
			return "Bombs/AreaBombExpl";
		case CubeParticles.LINE_BOMB_H_EXPLODE :
			return "Bombs/LineBombExplH";
		case CubeParticles.LINE_BOMB_V_EXPLODE :
			return "Bombs/LineBombExplV";
		case CubeParticles.COLOR_BOMB_EXPLODE :
			return "Bombs/ColorBombExpl";
		}
		return String.Empty;
	}

	/// <summary>
	/// Maps obstacle damage effects to their "Obstacles/" names; NONE returns String.Empty.
	/// </summary>
	public static string GetObsParticleId(ObsParticles obsPart)
	{
		switch(obsPart)
		{
		case ObsParticles.STONE :
			return "Obstacles/StoneDamageParticle";
		case ObsParticles.SPIDER_WEB :
			return "Obstacles/SpiderwebDamageParticle";
		case ObsParticles.CRATE :
			return "Obstacles/CrateDamageParticle";
		case ObsParticles.BARREL :
			return "Obstacles/BarrelDamageParticle";
		case ObsParticles.HELMET :
			return "Obstacles/HelmetDamageParticle";
		}
		return String.Empty;
	}

	/// <summary>
	/// NONE has no entry in GetCubePartricleId and therefore maps to String.Empty.
	/// </summary>
	public enum CubeParticles {
		NONE,
		AREA_BOMB_EXPLODE,
		LINE_BOMB_H_EXPLODE,
		LINE_BOMB_V_EXPLODE,
		COLOR_BOMB_EXPLODE
	}

	public enum ObsParticles {
		NONE,
		STONE,
		SPIDER_WEB,
		CRATE,
		BARREL,
		HELMET
	}

}
