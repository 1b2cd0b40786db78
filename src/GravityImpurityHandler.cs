using UnityEngine;
using System.Collections.Generic;

public class GravityImpurityHandler : MonoBehaviour
{
	private List<GravityImpurity> impurities;


	void Awake()
	{
		impurities = new List<GravityImpurity>();
	}


	void Start()
	{

	}

	
	void Update()
	{

	}


	/// <summary>
	/// Collects only the children that are active. Calling this again adds duplicates.
	/// </summary>
	public void Initialize()
	{
		GravityImpurity[] impurityArray = GetComponentsInChildren<GravityImpurity>();
		foreach(GravityImpurity imp in impurityArray)
		{
			if(imp.gameObject.activeSelf)
			{
				impurities.Add(imp);
			}
		}
	}


	/// <summary>
	/// Each impurity loses 1 HP if any tile touched it and another 1 if any bomb did, so at most 2
	/// per call. Scores are summed and reported once.
	/// </summary>
	public void CheckHitImpurities(List<GravityTouchElement> hitElements)
	{
		// The loop iterates over a copy because destruction calls RemoveImpurity, which shrinks
		// impurities.
		List<GravityImpurity> iterationList = 
			new List<GravityImpurity>(impurities);
		
		// Identify which impurities were hit
		for(int i=0; i<hitElements.Count; i++)
		{
			GravityTouchElement te = hitElements[i];
			if(te == null || te.Destroyed) {
				continue;
			}
			Collider2D touchColl = hitElements[i].gameObject.GetComponent<Collider2D>();
			if(touchColl != null)
			{
				for(int j=0; j<iterationList.Count; j++)
				{
					GravityImpurity imp = iterationList[j];
					if(imp != null && !imp.Destroyed)
					{
						if(imp.CheckOverlap(touchColl))
						{
							imp.SetHitFlags(te);
						}
					}

				}
			}
		}
		
		int totalScore = 0;

		// Check corner case where both bomb and tile hit an impurity at the same time
		// or if some tiles had been destroyed right before
		// in those two scenarios, an impurity should be hit
		int count = iterationList.Count;
		// Flags may have been set before this call, for example by HitByBomb, so every impurity is
		// checked, not just the overlapping ones.
		for(int i = count - 1; i >= 0 ; i--)
		{
			GravityImpurity imp = iterationList[i];
			int num = 0;
			if(imp.hitByBomb)
			{
				num += 1;
			}
			if(imp.hitByTile)
			{
				num += 1;
			}
			if(num > 0)
			{
				// Remove the hit elements' colliders from the impurity's overlap list
				for(int k = 0; k < hitElements.Count; k++)
				{
					// Removes the hit colliders so the same elements are not counted again on
					// later checks.
					if(hitElements[k] == null)
					{
						continue;
					}
					imp.RemoveFromList(hitElements[k].gameObject.GetComponent<Collider2D>());
				}

				GravityInGame.GamePlayVariables.UpdateLastPosition(imp.gameObject);
			}

			// Decrement life of the impurity
			Vector3 position = imp.transform.position;
			int score = imp.DecrementLife(num);

			totalScore += score;
			if(score > 0)
			{
				GravityEffectsHandler.Instance.CreateScoreEffect(score, position);
			}
		}
		
		if(totalScore > 0)
		{
			GamePlayMetrics.Instance.AddScore(totalScore);
		}

		iterationList.Clear();

		// Flags are reset on the live list only, after destroyed impurities have removed
		// themselves.
		for(int i=0; i<impurities.Count; i++)
		{
			impurities[i].ResetHitFlags();
		}
	}


	public void RemoveImpurity(GravityImpurity impurity)
	{
		impurities.Remove(impurity);
	}


}
