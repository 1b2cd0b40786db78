/*
 * Shuffling difficulty control. It is active when the rating lies inside the serialized inclusive
 * min/max range, the rating maps to an activation level, and it keeps the base no-op
 * SetObjectiveType.
 */
using UnityEngine;

namespace Balancing
{
	public class DiffControlShuffle : DifficultyControl
	{	public override void Initialize()
		{
			base.Initialize();
			controlType = DifficultyControlType.SHUFFLING_CONTROL;
		}
		
		public override void SetBalanceRating(int balanceRating)
		{
			
			this.balanceRating = balanceRating;
			isActive = (minBalanceRating <= balanceRating && balanceRating <= maxBalanceRating);
			SetActiveLevel();
		}

		public override string GetDescription()
		{
			string level = ((DC_CubesControl)ActivationLevel).ToString();
			string s = "\n\n" + Type.ToString() + "\n  active: " + IsActive + ", shuffleControl: " + level;
			return s;
		}
		
		/// <summary>
		/// Example: -3 gives 4, -2 gives 3, -1 and 0 give 0, 1 and 2 give 1, and 3 gives 2; any
		/// rating outside -3 to 3 leaves 0.
		/// </summary>
		private void SetActiveLevel()
		{
			activationLevel = 0;
			
			if (balanceRating == -3)
			{
				activationLevel = 4;
			}
			else if (balanceRating == -2)
			{
				activationLevel = 3;
			}
			else if (balanceRating == -1 || balanceRating == 0)
			{
				activationLevel = 0;
			}
			else if (balanceRating == 1 || balanceRating == 2)
			{
				activationLevel = 1;
			}
			else if (balanceRating == 3)
			{
				activationLevel = 2;
			}
		}
		
	}
}
