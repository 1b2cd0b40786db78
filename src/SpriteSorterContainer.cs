/*
 * Orders sprite groups for drawing on every frame. Update sorts them by rounded y, then rounded x.
 * Each group then gets a block of sorting orders, with the blocks following one another from
 * baseLayer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriteSorterContainer : MonoBehaviour
{
	[SerializeField]
	private int baseLayer = 3;
	
	private List<SpriteGroup> groupList = new List<SpriteGroup>();
	private const float ROUND_VALUE = 10f;
	
	private void Refresh()
	{
		groupList.Sort( delegate(SpriteGroup aGroup, SpriteGroup bGroup){
			float a = aGroup.SelfTransform.position.y;
			float b = bGroup.SelfTransform.position.y;
			float aX = aGroup.SelfTransform.position.x;
			float bX = bGroup.SelfTransform.position.x;
			
			//round out to the 1 decimal place
			int iA = (int)Mathf.Round(a * SpriteSorterContainer.ROUND_VALUE);
			// Rounding to tenths stops tiny position jitter from swapping order: y 1.04 gives
			// round(10.4) = 10, that is 1.0, while y 1.06 gives 1.1.
			int iB = (int)Mathf.Round(b * SpriteSorterContainer.ROUND_VALUE);
			
			int iAX = (int)Mathf.Round(aX * SpriteSorterContainer.ROUND_VALUE);
			int iBX = (int)Mathf.Round(bX * SpriteSorterContainer.ROUND_VALUE);
			
			a = iA / SpriteSorterContainer.ROUND_VALUE;
			b = iB / SpriteSorterContainer.ROUND_VALUE;
			
			aX = iAX / SpriteSorterContainer.ROUND_VALUE;
			bX = iBX / SpriteSorterContainer.ROUND_VALUE;
			
			// Lower y sorts first; x decides only when the rounded y values tie.
			int result = a.CompareTo( b );
			if(result == 0)//if equal, base x
			{
				result = aX.CompareTo( bX );
			}
			
			return result;
		});
		
		RefreshSortingOrder();
	}
	
	private void RefreshSortingOrder()
	{
		// Each group's block is as wide as its sprite count: with baseLayer 3 and groups of 2 and
		// 4 sprites, the offsets are 3 and 5 and the next would be 9.
		int offset = baseLayer;
		for(int i = 0; i < groupList.Count; ++i)
		{
			groupList[i].SetOffset( offset );
			offset += groupList[i].GetSpriteCount();
		}
	}
	
	public void AddSpriteGroup(SpriteGroup spriteGroup)
	{
		// There is no duplicate check, so adding a group twice gives it two slots;
		// RemoveSpriteGroup removes only the first match.
		groupList.Add( spriteGroup );
	}
	
	public void RemoveSpriteGroup(SpriteGroup spriteGroup)
	{
		groupList.Remove( spriteGroup );
	}
	
	public void SetDirty()
	{
	}
	
	/// <summary>
	/// Resorting on every Update picks up movement without any change notification.
	/// </summary>
	private void Update()
	{
		Refresh();
	}
}
