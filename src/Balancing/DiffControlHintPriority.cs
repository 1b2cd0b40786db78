/*
 * Difficulty control whose activation level, from 0 to 2, follows the balance rating;
 * GetDescription shows that level through the DC_HintingPriority enum.
 */
using System;

namespace Balancing
{
	public class DiffControlHintPriority : DifficultyControl
	{
		public override void Initialize()
		{
			base.Initialize();
			controlType =
				DifficultyControlType.HINT_PRIORITY;
		}
		
		public override void SetBalanceRating(
			int balanceRating )
		{
			this.balanceRating = balanceRating;
			
			isActive =
				( minBalanceRating <= balanceRating &&
				  maxBalanceRating >= balanceRating );
			
			SetActiveLevel();
		}
		
		public override string GetDescription()
		{
			string hintVerbage = ((DC_HintingPriority )ActivationLevel )
				.ToString();
			
			string result =
				"\n\n" + Type.ToString()
					+ "\n  active: " + IsActive
					+ ", hinting adjustment: " + hintVerbage;
			
			return result;
		}
		
		private void SetActiveLevel()
		{
			activationLevel = 0;
			
			// Ratings of 0 and below give 0, rating 1 gives 1, and 2 or higher gives 2.
			if( balanceRating == 1 )
			{
				activationLevel = 1;
			}
			else if( balanceRating >= 2 )
			{
				activationLevel = 2;
			}
		}
	}
}
