/*
 * Difficulty control for preset cubes. It activates for any rating outside -1 to 1, ignoring the
 * serialized min/max range, and maps the rating to an activation level; the objective type has no
 * effect.
 */
using UnityEngine;

namespace Balancing
{
	public class DiffControlPresetCubes : DifficultyControl
	{	public override void Initialize()
		{
			base.Initialize();
			controlType = DifficultyControlType.PRESET_CUBES_CONTROL;
		}
		
		public override void SetBalanceRating(int balanceRating)
		{
			this.balanceRating = balanceRating;
			isActive = (balanceRating < -1 || balanceRating > 1);
			SetActiveLevel();
		}
		
		public override void SetObjectiveType(ObjectiveType objectiveType)
		{
			// no impact
		}
		
		public override string GetDescription()
		{
			string level = ((DC_CubesControl)ActivationLevel).ToString();
			string s = "\n\n" + Type.ToString() + "\n  active: " + IsActive + ", shuffleControl: " + level;
			return s;
		}
		
		
		/// <summary>
		/// Example: -3 gives 4, -2 and -1 give 3, 0 gives 0, 1 and 2 give 1, and 3 gives 2; ratings
		/// outside -3 to 3 stay 0. A rating of -1 sets level 3 while the control stays inactive.
		/// </summary>
		private void SetActiveLevel()
		{
			activationLevel = 0;
			
			if (balanceRating == -3)
			{
				activationLevel = 4;
			}
			else if (balanceRating == -2 || balanceRating == -1)
			{
				activationLevel = 3;
			}
			else if (balanceRating == 0)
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
