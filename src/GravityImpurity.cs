/*
 * Tracks one impurity's hit points, swapping its sprite to match, and keeps the "GravityElement"
 * colliders currently inside its trigger. Hit flags are set by SetHitFlags or HitByBomb and
 * cleared by ResetHitFlags. DecrementLife lowers HP and, at zero or below, returns a score and
 * destroys the object after a RemoveImpurity message to its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityImpurity : MonoBehaviour
{
	[SerializeField]
	private List<Sprite> sprites;

	[SerializeField]
	private int maxHp;

	[SerializeField]
	private int currentHp;

	private List<Collider2D> overlappers;

	private bool destroyed;
	
	public bool hitByTile;
	
	public bool hitByBomb;

	public int MaxHP
	{
		get { return maxHp; }
		set {
			maxHp = value;
		}
	}
	
	public int CurrentHP
	{
		get { return	currentHp; }
		set
		{
			currentHp = value;
			// HP 3 shows sprites[2]; HP of 0 or less, or above the sprite count, leaves the sprite
			// unchanged.
			int index = currentHp - 1;
			if(index >= 0 && index < sprites.Count)
			{
				SpriteRenderer mainSprite = GetComponentInChildren<SpriteRenderer>();
				if(mainSprite != null)
				{
					mainSprite.sprite = sprites[index];
				}
			}
		}
	}

	public bool Destroyed
	{
		get { return destroyed; }
		set { destroyed = value; }
	}


	
	void Awake()
	{
		overlappers = new List<Collider2D>();
		destroyed = false;
	}


	/// <summary>
	/// Assigning CurrentHP to itself runs the setter so the first sprite matches the serialized HP.
	/// </summary>
	void Start()
	{
		// Update sprites upon starting
		CurrentHP = CurrentHP;
		ResetHitFlags();
	}


	void Update()
	{
		if(Input.GetKeyDown(KeyCode.C))
		{
			Debug.Log("Contents: " + overlappers.Count);
		}
	}


	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.gameObject.tag == "GravityElement" &&
		   !overlappers.Contains(coll))
		{
			overlappers.Add(coll);
		}
	}
	
	void OnTriggerExit2D(Collider2D coll)
	{
		overlappers.Remove(coll);
	}

	public void RemoveFromList(Collider2D coll)
	{
		overlappers.Remove(coll);
	}


	public bool CheckOverlap(Collider2D coll)
	{
		return overlappers.Contains(coll);
	}


	/// <summary>
	/// Zero damage returns 0 with HP untouched; destruction scores additiveObstacleScore times
	/// MaxHP, e.g. 10 × 3 = 30, otherwise 0.
	/// </summary>
	public int DecrementLife(int damage)
	{
		int result = 0;
		if(damage == 0)
		{
			return result;
		}
		CurrentHP = CurrentHP - damage;
		if(CurrentHP <= 0)
		{
			result = GravityScoreData.Instance.GetScore("additiveObstacleScore") * MaxHP;
			DestroyImpurity();
		}
		return result;
	}


	public void ResetHitFlags()
	{
		hitByBomb = false;
		hitByTile = false;
	}


	public void SetHitFlags(GravityTouchElement elem)
	{
		if(elem.IsBomb())
		{
			hitByBomb = true;
		}
		if(elem.IsTile())
		{
			hitByTile = true;
		}
	}


	public void DestroyImpurity()
	{
		// The Destroyed guard keeps a second call from sending RemoveImpurity again; SendMessage
		// reports an error by default if the parent has no receiver.
		if(!Destroyed)
		{
			Destroyed = true;
			overlappers.Clear();
			transform.parent.SendMessage("RemoveImpurity", this);
			Object.Destroy(gameObject);
		}
	}
	
	
	
	public void HitByBomb() {
		hitByBomb = true;
	}
}
