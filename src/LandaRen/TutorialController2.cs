/*
 * Guides the player through creating and exploding bombs. A bomb-created event points the hands at
 * the new bomb, or for a line bomb attaches a guide effect to it. A color bomb also focuses tiles
 * of the reported type. Explosions hide the guides and then either advance the tag or end the
 * tutorial. Area and color explosions restart cube hinting. After each step, a pending DELAY_EVENT
 * gets a timer created for it.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController2 : TutorialController
	{
		[SerializeField] private GameObject bombFxGuide1;
		[SerializeField] private GameObject bombFxGuide2;
		
		/// <summary>
		/// Counts every bomb-created event of all four kinds, not only line bombs. AssignBombFx
		/// uses it to choose a guide, so a line bomb that comes after any earlier bomb gets the
		/// second guide.
		/// </summary>
		private int bombCounter = 0;
		
		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			DisplayElement de = GetDisplayElement();
			int evtInt = tutorialParams.GetIntExtra("event", 0);
			TutorialEvent te = (TutorialEvent) evtInt;
			
			if (!de.IsExpectingEvent(te))
			{
				return false;
			}
			
			de.IncrementText();
			TutorialEvent current = de.GetCurrentTutorialEvent();
			
			if (current == TutorialEvent.BOMB_CREATED_AREA || current == TutorialEvent.BOMB_CREATED_LINE ||
				current == TutorialEvent.BOMB_CREATED_COLOR || current == TutorialEvent.BOMB_CREATED_DOUBLEAREA) 
			{
				bombCounter++;
				
				object bombObj = tutorialParams.GetObjectExtra("object");
				
				if (bombObj != null)
				{
					// The "object" extra must be a GameObject; a value of another type fails this
					// cast.
					GameObject bombGo = (GameObject) bombObj;
					
					if (current == TutorialEvent.BOMB_CREATED_LINE)
					{
						TutorialHandler.Instance.Hands.HideAndDeactivate();
						AssignBombFx(bombCounter, bombGo);
					}
					else
					{
						TutorialHandler.Instance.Hands.SetTarget(bombGo);
					}
				}
				
				if (current == TutorialEvent.BOMB_CREATED_COLOR)
				{
					// The tile type arrives as an int extra, defaulting to 0, and is cast to
					// TileType.
					int tileTypeInt = tutorialParams.GetIntExtra("tiletype", 0);
					TutorialUtils.FocusOnTiles((TileType) tileTypeInt);
				}
			}
			else 
			if (current == TutorialEvent.BOMB_EXPLODED_LINE)
			{
				if (bombFxGuide1 != null)
				{
					bombFxGuide1.SetActive(false);
				}
				if (bombFxGuide2 != null)
				{
					bombFxGuide2.SetActive(false);
				}
				
				// The first line-bomb explosion, at tag 1, moves the tutorial on to tag 2 with the
				// hands shown. A line-bomb explosion at any other tag ends the tutorial.
				if (TutorialHandler.Instance.TagFocused == 1) {
					TutorialHandler.Instance.IncrementTag();
					TutorialHandler.Instance.ShowHands();
				}
				else
				{
					TutorialHandler.Instance.EndTutorial();
				}
			}
			else
			if (current == TutorialEvent.BOMB_EXPLODED_AREA || current == TutorialEvent.BOMB_EXPLODED_COLOR)
			{
				TutorialHandler.Instance.Hands.HideAndDeactivate();
				TutorialHandler.Instance.IncrementTag();
				
				GravityTileUtils.ResetDarkenedTutorialCubes();
				GamePlayManager.Instance.GetHintHandler().StartHintingCubes(true);
			}
			else
			if (current == TutorialEvent.BOMB_TRIGGERED)
			{
				// Only level 8 hides the hands when a bomb is triggered. On other levels this
				// event just advances.
				if (de.level == 8) {
					TutorialHandler.Instance.Hands.HideAndDeactivate();
				}
			}
			
			de.IncrementEventIndex();
			
			// Checked after the index has advanced, so this tests the next expected event, not the
			// one just handled.
			if (de.IsExpectingEvent(TutorialEvent.DELAY_EVENT))
			{
				de.CreateDelayEventTimer();
			}
			
			return true;
		}
		
		private void AssignBombFx(int fxNumber, GameObject target)
		{
			GameObject go = bombFxGuide1;
			// A count of 1 picks the first guide and 2 or more picks the second. A missing guide
			// is skipped.
			if (fxNumber > 1) {
				go = bombFxGuide2;
			}
		
			if (go != null)
			{
				go.SetActive(true);
				// Reparenting onto the bomb and zeroing the local position keeps the guide centred
				// on the bomb as it moves.
				go.transform.parent = target.transform;
				go.transform.localPosition = Vector3.zero;
			}
		}
	}
}
