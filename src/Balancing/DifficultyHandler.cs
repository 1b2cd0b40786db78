/*
 * Registers the serialized difficulty controls by type, feeds them a balance rating and a level
 * objective, and answers whether a control is active and at which level, through a static
 * Instance. A text description is rebuilt on each rating call and extended by later objective and
 * permission calls; drawGUI shows it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Balancing
{
	public class DifficultyHandler : MonoBehaviour
	{

		[SerializeField] DifficultyControl[] controlArray;
		private Dictionary<DifficultyControlType, DifficultyControl> controls;
		
		private string difficultyString = string.Empty;

		private bool difficultyAllowed = false;

		private ObjectiveType goalType;
		
		private static DifficultyHandler instance;
		public static DifficultyHandler Instance{	get{ return instance; }	}
		public bool DifficultyAllowed{	get{ return difficultyAllowed; }	}
		
		// Use this for initialization
		void Awake ()
		{
			instance = this;
			controls = new Dictionary<DifficultyControlType, DifficultyControl>();
			if (controlArray != null && controlArray.Length > 0)
			{
				for (int i = 0; i < controlArray.Length; i++)
				{
					DifficultyControl current = controlArray[i];
					// Initialize must run before Add because subclasses assign Type there. Two
					// controls with the same Type make Add throw ArgumentException.
					current.Initialize();
					controls.Add(current.Type, current);
				}
			}
			
			difficultyAllowed = false;
			difficultyString = "DIFFICULTY HANDLER\n\n -not initialized.";

		}
		
		public void SetDifficultyAllowed(bool difficultyActivate)
		{
			difficultyAllowed = difficultyActivate;
			
			// Appends rather than replaces, so repeated calls add repeated lines until the next
			// SetBalanceRating rebuilds the text.
			difficultyString = difficultyString + "\n\n  difficultyAllowed: " + difficultyAllowed;
		}
		
		public void SetBalanceRating(int balanceRating)
		{
			difficultyString = "DIFFICULTY HANDLER\n\n  BALANCE RATING: " + balanceRating + "\n";
			
			foreach (DifficultyControlType type in controls.Keys)
			{
				DifficultyControl control = controls[type];
				control.SetBalanceRating(balanceRating);
				
				difficultyString += control.GetDescription();
			}
		}

		public void SetLevelObjective(ObjectiveType objectiveType)
		{
			// Should follow SetBalanceRating, since a rating call recomputes the levels this
			// adjusts. Descriptions are appended after the rating ones.
			goalType = objectiveType;
			
			foreach (DifficultyControlType type in controls.Keys)
			{
				DifficultyControl control = controls[type];
				control.SetObjectiveType(goalType);
				
				difficultyString += control.GetDescription();
			}
		}
		
		public bool CheckActive(DifficultyControlType controltype)
		{
			// Also requires BalanceManager.BalancingActive, which GetActiveLevel does not check,
			// so a level can be nonzero while CheckActive reports false.
			if (DifficultyAllowed && BalanceManager.BalancingActive && controls.ContainsKey(controltype))
			{
				DifficultyControl control = controls[controltype];
				return control.IsActive;
			}
			return false;
		}
		
		public int GetActiveLevel(DifficultyControlType controltype)
		{
			if (DifficultyAllowed && controls.ContainsKey(controltype))
			{
				DifficultyControl control = controls[controltype];
				return control.ActivationLevel;
			}
			return 0;
		}

		public void drawGUI()
		{
			string d = difficultyString;

			if (!BalanceManager.BalancingActive)
			{
				d += "\n IN TUTORIAL LEVEL (will not trigger difficulty)";
			}
			
			// GUILayout calls only work inside an OnGUI pass, so this must be invoked from there.
			GUILayout.TextArea(d);
		}

		/// <summary>
		/// Bypasses difficultyAllowed and the description text. The default rating 0 passes through
		/// the control's normal mapping.
		/// </summary>
		public void OverrideDifficulty(DifficultyControlType controlType, int rating = 0)
		{
			if (controls.ContainsKey(controlType))
			{
				DifficultyControl control = controls[controlType];
				control.SetBalanceRating(rating);
			}
		}

		public DifficultyControl GetControl(DifficultyControlType controlType)
		{
			if (controls.ContainsKey(controlType))
			{
				DifficultyControl control = controls[controlType];
				return control;
			}
			return null;
		}

	}
}
