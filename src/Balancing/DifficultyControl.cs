/*
 * Base component for one difficulty control. It holds a rating, an active flag and an activation
 * level that subclasses compute in SetBalanceRating. Subclasses assign controlType in Initialize,
 * which Awake calls.
 */
using UnityEngine;

namespace Balancing
{
	public class DifficultyControl : MonoBehaviour
	{

		/// <summary>
		/// Range only constrains inspector editing of these bounds; SetBalanceRating itself accepts
		/// any integer.
		/// </summary>
		[Range(-3, 3)]
		[SerializeField] protected int minBalanceRating;

		[Range(-3, 3)]
		[SerializeField] protected int maxBalanceRating;
		
		protected bool isActive = false;
		protected int balanceRating = 0;
		protected int activationLevel = 0;

		public bool IsActive{	get { return isActive; }	}
		public int ActivationLevel{	get{ return activationLevel; }	}

		protected DifficultyControlType controlType;
		public DifficultyControlType Type{ get{ return controlType; } }

		public virtual void SetBalanceRating(int balanceRating)
		{
		}

		public virtual void SetObjectiveType(ObjectiveType objectiveType)
		{
		}
		
		/// <summary>
		/// Resets state but not the min/max bounds. DifficultyHandler also calls this from its own
		/// Awake, so state can be reset twice.
		/// </summary>
		public virtual void Initialize()
		{
			isActive = false;
			balanceRating = 0;
			activationLevel = 0;
		}
		
		private void Awake()
		{
			Initialize();
		}

		public virtual string GetDescription()
		{
			string s =  "\n" + Type.ToString() + "\n  active: " + IsActive + ", level: " + ActivationLevel;
			return s;
		}

	}
}
