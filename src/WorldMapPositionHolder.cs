/*
 * Holds the start and end level numbers for the character walk and for the map scroll in a lazily
 * created singleton, and turns them into local positions. Callers set the pointers and the scale
 * first, and each getter reads whatever was set last. Character positions come from
 * WorldMapLevelHandler.GetAvatarPositionNode and are divided by the parent scale. Map positions
 * keep only y, so the map moves vertically. The Global getters read LevelNodesManager directly.
 */
using UnityEngine;

public class WorldMapPositionHolder
{
	private const float Y_OFFSET = 125f;
	
	/* Character positions */
	private int startLevelNumPointer;
	private int endLevelNumPointer;
	/// <summary>
	/// Defaults to one, so character positions pass through unchanged until
	/// SetCharacterPositionScale is called.
	/// </summary>
	private Vector3 charPosScaleAdjust = Vector3.one;
	
	/* map positions */
	private int startMapLevelPointer;
	private int endMapLevelPointer;
	
	private static WorldMapPositionHolder sharedInstance = null;
	
	public static WorldMapPositionHolder Instance
	{
		get
		{
			if(sharedInstance == null)
			{
				sharedInstance = new WorldMapPositionHolder();
			}
			
			return sharedInstance;
		}
	}
	
	private WorldMapPositionHolder()
	{
	}
	
	public void SetCharacterPositionScale(Vector3 positionOffsetScale)
	{
		charPosScaleAdjust = positionOffsetScale;
	}
	
	public void SetCharacterPointers(int startLevel, int endLevel)
	{
		Debug.Log("SetCharacterPointers: start " + startLevel + ", end " + endLevel);
		startLevelNumPointer = startLevel;
		endLevelNumPointer = endLevel;
	}
	
	public void SetMapLevelPointers(int startLevel, int endLevel)
	{
		startMapLevelPointer = startLevel;
		endMapLevelPointer = endLevel;
	}
	
	public Vector3 GetCharacterStartPosition(WorldMapLevelHandler worldMapLevelHandler)
	{
		Vector3 pos = worldMapLevelHandler.GetAvatarPositionNode(startLevelNumPointer);
		
		// Division undoes the parent's scale. With a node at y 1200, the 110 level offset and a
		// parent scale of 0.5, y becomes 1310 / 0.5 = 2620, and x is treated the same way.
		pos.x = pos.x / charPosScaleAdjust.x;
		pos.y = pos.y / charPosScaleAdjust.y;
		
		return pos;
	}
	
	public Vector3 GetCharacterEndPosition(WorldMapLevelHandler worldMapLevelHandler)
	{
		Vector3 pos = worldMapLevelHandler.GetAvatarPositionNode(endLevelNumPointer);
		
		pos.x = pos.x / charPosScaleAdjust.x;
		pos.y = pos.y / charPosScaleAdjust.y;
		
		return pos;
	}
	
	public Vector3 GetMapStartPosition(WorldMapLevelHandler worldMapLevelHandler)
	{
		Vector3 pos = worldMapLevelHandler.GetAvatarPositionNode(startMapLevelPointer);		
		pos.x = 0.0f; // Vertical moving of map
		
		return pos;
	}
	
	public Vector3 GetMapEndPosition(WorldMapLevelHandler worldMapLevelHandler)
	{
		Vector3 pos = worldMapLevelHandler.GetAvatarPositionNode(endMapLevelPointer);
		pos.x = 0.0f; // Vertical moving of map		
		
		return pos;
	}
	
	/// <summary>
	/// Returns the same result as GetMapStartPosition; no scale is applied.
	/// </summary>
	public Vector3 GetMapStartPositionScaled(WorldMapLevelHandler worldMapLevelHandler)
	{
		Vector3 pos = worldMapLevelHandler.GetAvatarPositionNode(startMapLevelPointer);
		pos.x = 0.0f; // Vertical moving of map	
		
		return pos;
	}
	
	public Vector3 GetMapEndPositionScaled(WorldMapLevelHandler worldMapLevelHandler)
	{
		// Returns the same result as GetMapEndPosition; no scale is applied.
		Vector3 pos = worldMapLevelHandler.GetAvatarPositionNode(endMapLevelPointer);
		pos.x = 0.0f; // Vertical moving of map	
		
		return pos;
	}
	
	public Vector3 GetMapStartGlobalPosition(WorldMapLevelHandler worldMapLevelHandler)
	{
		// Reads the raw node position, without the 110 or 140 offset that GetAvatarPositionNode
		// adds.
		Vector3 pos = LevelNodesManager.Instance.GetLevelPosition(startMapLevelPointer);
		pos.x = 0.0f; // Vertical moving of map	
		
		return pos;
	}
	
	public Vector3 GetMapEndGlobalPosition(WorldMapLevelHandler worldMapLevelHandler)
	{
		Vector3 pos = LevelNodesManager.Instance.GetLevelPosition(endMapLevelPointer);
		pos.x = 0.0f; // Vertical moving of map	
		
		return pos;
	}
	
	

}
