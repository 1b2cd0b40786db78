/*
 * Difficulty control that turns on when the balance rating falls inside a range chosen by
 * objective type. SetObjectiveType sets that range and then uses the rating stored by the last
 * SetBalanceRating call to derive isActive and an activation level of 1 or 0.
 */
using System;

namespace Balancing
{
	public class DiffControlAddDragonType : DifficultyControl
	{
		public override void Initialize()
		{
			base.Initialize();
			controlType =
				DifficultyControlType.ADD_DRAGON_TYPE;
		}
		
		public override void SetBalanceRating(
			int balanceRating )
		{
			this.balanceRating = balanceRating;
			
			// Only isActive is updated here; activationLevel keeps its old value until
			// SetObjectiveType runs.
			isActive =
				( minBalanceRating <= balanceRating &&
				  maxBalanceRating >= balanceRating );
		}
		
		public override void SetObjectiveType(
			ObjectiveType objectiveType )
		{
			switch( objectiveType )
			{
				case ObjectiveType.TARGET_SCORE :
				case ObjectiveType.COLLECT_CUBES :
					// Score and cube objectives activate at ratings 2 and 3; the other listed
					// objectives activate only at 3.
					minBalanceRating = 2;
					maxBalanceRating = 3;
					break;
				case ObjectiveType.DESTROY_BLOCKER :
				case ObjectiveType.COLLECT_OBJECTS :
				case ObjectiveType.DEFEAT_BOSS :
				case ObjectiveType.REMOVE_DISEASE :
					minBalanceRating = 3;
					maxBalanceRating = 3;
					break;
				default :
					minBalanceRating = 2;
					maxBalanceRating = 3;
					break;
			}
			
			isActive =
				( minBalanceRating <= balanceRating &&
				  maxBalanceRating >= balanceRating );
			
			activationLevel = 0;
			if( isActive )
			{
				activationLevel = 1;
			}
			
			// A rating of -3 on a score or cube objective forces the control on with activation
			// level -1, overriding the range test; for example, rating -3 with TARGET_SCORE ends
			// with isActive true even though the range is 2 to 3.
			if( balanceRating == -3 )
			{
				if( objectiveType == ObjectiveType.TARGET_SCORE
				|| objectiveType == ObjectiveType.COLLECT_CUBES )
				{
					isActive = true;
					activationLevel = -1;
				}
			}
		}
		
		public override string GetDescription()
		{
			string result =
				"\n\n" + Type.ToString()
				+ "\n  active: " + IsActive;
			
			return result;
		}
		
		private void SetActiveLevel()
		{
			if( IsActive )
			{
				activationLevel = 1;
			}
			else
			{
				activationLevel = 0;
			}
		}
		
	}
}
