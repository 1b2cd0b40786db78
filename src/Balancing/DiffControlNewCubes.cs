/*
 * Difficulty control for new cubes. A rating inside the serialized inclusive min/max range
 * activates it, and the rating maps to an activation level. An objective that is zero, cubes or
 * objects may then override that level.
 */
using UnityEngine;

namespace Balancing
{
	public class DiffControlNewCubes : DifficultyControl
	{	public override void Initialize()
		{
			base.Initialize();
			controlType = DifficultyControlType.NEW_CUBES_CONTROL;
		}
		
		public override void SetBalanceRating(int balanceRating)
		{
			this.balanceRating = balanceRating;
			isActive = (minBalanceRating <= balanceRating && balanceRating <= maxBalanceRating);
			SetActiveLevel();
		}

		public override void SetObjectiveType(ObjectiveType objectiveType)
		{
			if (objectiveType == 0 || objectiveType == ObjectiveType.COLLECT_CUBES ||
			    objectiveType == ObjectiveType.COLLECT_OBJECTS)
			{
				// Only ratings of 0, or -1 and below, change the level; at -1 this raises it from
				// 0 to 3. A later SetBalanceRating recomputes the level and discards this change.
				if (balanceRating == 0)
				{
					activationLevel = 0;
				}
				else if (balanceRating <= -1)
				{
					activationLevel = 3;
				}
			}
		}

		public override string GetDescription()
		{
			string level = ((DC_CubesControl)ActivationLevel).ToString();
			string s = "\n\n" + Type.ToString() + "\n  active: " + IsActive + ", shuffleControl: " + level;
			return s;
		}
		
		/// <summary>
		/// Example: -2 or lower gives 3, -1 and 0 give 0, 1 and 2 give 1, and 3 or above gives 2.
		/// </summary>
		private void SetActiveLevel()
		{
			activationLevel = 0;
			
			if (balanceRating <= -2)
			{
				activationLevel = 3;
			}
			else if (-1 <= balanceRating && balanceRating <= 0)
			{
				activationLevel = 0;
			}
			else if (balanceRating == 1 || balanceRating == 2)
			{
				activationLevel = 1;
			}
			else if (balanceRating >= 3)
			{
				activationLevel = 2;
			}
		}
		
	}
}
