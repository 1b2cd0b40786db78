/*
 * Fills an objective summary panel for a collect-cubes objective. Initialize stores the message
 * label and the icon sprites. UpdateView takes the tile-counter dictionary out of the summary
 * data, appends the localized collect message to the label, and then enables one sprite per
 * recognized tile kind, in dictionary key order. Destroy drops both references, so UpdateView
 * works only between Initialize and Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectCubeSummary : IObjectiveSummary
{
	LocalizedLabel messageLabel;
	UISprite[] spriteIcons;

	public void Initialize (LocalizedLabel messageLabel, UISprite[] spriteIcons)
	{
		this.messageLabel = messageLabel;
		this.spriteIcons = spriteIcons;
	}

	public void Destroy ()
	{
		messageLabel = null;
		spriteIcons = null;
	}

	public void UpdateView(Parameters neededData)
	{
		// The parameters must hold a string-keyed dictionary under this key, and that dictionary
		// must hold a tile-counter dictionary under the tile key; otherwise the cast or the lookup
		// throws.
		Dictionary<string, object> specificObjectiveData = 
				(Dictionary<string, object>)neededData.GetObjectExtra("OBJECTIVE_SUMMARY_DATA_KEY");
		Dictionary<TileType,TileCounter> counterList = 
			(Dictionary<TileType,TileCounter>)specificObjectiveData[GravityObjective.OBJECTIVE_COUNTING_TILE_KEY];
		messageLabel.FormatAppend ("COLLECT_REQUIRED_CUBES_STRING", "\n");
		ShowCollectCubeView (counterList);
	}

	private void ShowCollectCubeView(Dictionary<TileType,TileCounter> tileCounterList)
	{
		// The slot index advances only when an icon is set, so tiles with no data or no matching
		// name leave no gap. spriteIcons needs at least as many entries as there are matched
		// tiles.
		int count=0;
		foreach(TileType key in tileCounterList.Keys)
		{
			TileData tileData = TileDataHandler.Instance.GetData(key);
			if(tileData == null)
			{
				Debug.Log("NULL TILE DATA: "+key);
				continue;
			}

			// Names are matched case-insensitively by substring and the first match wins, so the
			// order of these tests matters.
			if(tileData.Name.ToLower().Contains("fire"))
			{
				spriteIcons[count].gameObject.SetActive(true);
				UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],"ICON_FireDragon",96);
				count++;
			}
			else if(tileData.Name.ToLower().Contains("water"))
			{
				spriteIcons[count].gameObject.SetActive(true);
				UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],"ICON_WaterDragon",96);
				count++;
			}
			else if(tileData.Name.ToLower().Contains("lightning"))
			{
				spriteIcons[count].gameObject.SetActive(true);
				UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],"ICON_LightningDragon",96);
				count++;
			}
			else if(tileData.Name.ToLower().Contains("ghost"))
			{
				spriteIcons[count].gameObject.SetActive(true);
				UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],"ICON_GhostDragon",96);
				count++;
			}
			else if(tileData.Name.ToLower().Contains("fairy"))
			{
				spriteIcons[count].gameObject.SetActive(true);
				UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],"ICON_FairyDragon",96);
				count++;
			}
			else if(tileData.Name.ToLower().Contains("air"))
			{
				// "Air" is tested last because "fairy" also contains "air": a "Fairy" tile stops
				// at the fairy test above. A name matching none of the six tests gets no icon.
				spriteIcons[count].gameObject.SetActive(true);
				UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],"ICON_AirDragon",96);
				count++;
			}
		}
	}
}
