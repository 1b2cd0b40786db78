/*
 * Difficulty control that picks a signed limit adjustment from a seven-entry table, chosen by
 * objective type and indexed by the balance rating. SetObjectiveType adds 3 to the stored rating,
 * so ratings -3 through 3 map to indices 0 through 6. It stores the table entry in
 * AdjustmentAmount and sets the activation level to the opposite sign of that entry.
 * SetBalanceRating sets the activation level from rating thresholds instead, so the level reflects
 * whichever of the two ran last.
 */
using System;
using System.Collections.Generic;

namespace Balancing
{
	public class DiffControlLimitAdjustment : DifficultyControl
	{
		private List<int>
		limitAdjustments;
		
		private int
		adjustmentAmount;
		
		public override void Initialize()
		{
			limitAdjustments = new List<int>();
			
			base.Initialize();
			
			controlType =
				DifficultyControlType.LIMIT_ADJUSTMENT;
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
		
		public override void SetObjectiveType(
			ObjectiveType objectiveType )
		{
			int[] i = new int[7];

			switch( objectiveType )
			{
				case ObjectiveType.TARGET_SCORE :
				case ObjectiveType.COLLECT_CUBES :
					i = new int[] {  0,  0,  0, 0, -1, -2, -2 };
					break;
				case ObjectiveType.DESTROY_BLOCKER :
				case ObjectiveType.CLEAR_IMPURITIES :
				case ObjectiveType.DEFEAT_BOSS :
				case ObjectiveType.REMOVE_DISEASE :
					i = new int[] {  2,  1, 0, 0, -1, -2, -2 };
					break;
				case ObjectiveType.COLLECT_OBJECTS :
					i = new int[] {  3,  1, 0, 0, -1, -1, -1 };
					break;
				default :
					i = new int[] {  0, 0, 0, 0, -1, -2, -2 };
					break;
			}
			limitAdjustments
				= new List<int>( i );
			
			// For example, rating -3 with COLLECT_OBJECTS gives index 0, an adjustment of 3 and
			// activation level -1; rating 2 gives index 5, an adjustment of -1 and level 1.
			int arrayIndex = balanceRating + 3;
			
			adjustmentAmount = 0;	
			
			// Ratings outside -3 to 3 leave the amount at 0 and the activation level unchanged.
			if( arrayIndex >= 0
				&& arrayIndex < limitAdjustments.Count )
			{
				adjustmentAmount =
					limitAdjustments[ arrayIndex ];
				
				if( adjustmentAmount == 0 )
				{
					activationLevel = 0;
				}
				else if( adjustmentAmount < 0 )
				{
					activationLevel = 1;
				}
				else if( adjustmentAmount > 0 )
				{
					activationLevel = -1;
				}
			}
		}
		
		public override string GetDescription()
		{
			string adjustmentString
				= ((DC_LimitAdjustment)(ActivationLevel)).ToString();

			string result =
				"\n\n" + Type.ToString()
					+ "\n  active: " + IsActive
					+ ", limit adjustment: " + adjustmentString;
			
			return result;
		}
		
		private void SetActiveLevel()
		{
			activationLevel = 0;
			
			// Ratings of -2 and below give -1, ratings above 2 give 1, and -1 through 2 give 0.
			if( balanceRating < -1 )
			{
				activationLevel = -1;
			}
			else if( balanceRating > 2 )
			{
				activationLevel = 1;
			}
		}
		
		public int AdjustmentAmount
		{
			get { return adjustmentAmount; }
		}
	}
}
