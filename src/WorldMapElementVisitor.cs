/*
 * A lazily created singleton that groups world-map elements by the loading state in which they
 * need setup. WorldMapLoader calls VisitElement for each state, which runs Setup on the elements
 * registered for it. MarkAsFinished drops every registration at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapElementVisitor 
{
	private Dictionary<WorldMapLoader.LoadingState, List<IWorldMapElement>> worldMapElementsTable = new Dictionary<WorldMapLoader.LoadingState, List<IWorldMapElement>>();

	private WorldMapElementVisitor()
	{
	}

	private static WorldMapElementVisitor sharedInstance = null;
	public static WorldMapElementVisitor Instance
	{
		get
		{
			if (sharedInstance == null)
				sharedInstance = new WorldMapElementVisitor ();

			return sharedInstance;
		}
	}
	
	public void RegisterElement(WorldMapLoader.LoadingState loadingState, IWorldMapElement worldMapElement)
	{
		// Duplicates are kept, so an element registered twice is set up twice.
		if (worldMapElementsTable.ContainsKey (loadingState)) 
		{
			worldMapElementsTable[loadingState].Add(worldMapElement);
		}
		else
		{
			List<IWorldMapElement> worldMapElements = new List<IWorldMapElement>();
			worldMapElements.Add(worldMapElement);
			worldMapElementsTable.Add(loadingState, worldMapElements);
		}
	}
	
	public void UnregisterElement(WorldMapLoader.LoadingState loadingState, IWorldMapElement worldMapElement)
	{
		if (worldMapElementsTable.ContainsKey (loadingState)) {
			worldMapElementsTable[loadingState].Remove(worldMapElement);
		}
	}
	
	public void VisitElement(WorldMapLoader.LoadingState loadingState)
	{
		if (worldMapElementsTable.ContainsKey (loadingState)) {
			// If an element registers or unregisters for the same state inside Setup, the list
			// changes during the foreach and the loop throws.
			foreach(IWorldMapElement element in worldMapElementsTable[loadingState])
			{
				element.Setup();
			}
		}
	}

	public void MarkAsFinished()
	{
		worldMapElementsTable.Clear ();
	}
}
