/*
 * Plays boss clips on a legacy Animation component, or falls back to an Animator state when there
 * is none. Clips and states are chosen from per-life arrays by a 1-based life number. Idle
 * playback repeats the most recent life clip once one has played.
 */
using UnityEngine;

public class BossAnimationControl : MonoBehaviour 
{

	//NOTE BECAREFUL AS THIS CAN CHANGE ACCORDING TO THE LEVELS
	[SerializeField] 
	private Animation bossAnimation ;

	[SerializeField] 
	private AnimationClip[] bossIdleAnimClips;

	[SerializeField] 
	private AnimationClip[] bossAttackAnimClips;

	[SerializeField] 
	private AnimationClip[] bossLifeAnimClips;
	
	[SerializeField] 
	private AnimationClip bossDefeatedAnimClip;

	[SerializeField] 
	private Animator bossAnimator;

	[SerializeField] 
	private string[] bossLifeAnimationStates;
	
	/// <summary>
	/// Set only by PlayLifeAnimation; while it is non-null, PlayIdleAnimations replays it instead
	/// of a random idle clip.
	/// </summary>
	private AnimationClip lastClipPlayed;
	void Awake()
	{
		if(bossAnimation==null)
			bossAnimation = GetComponent<Animation>();
	}
	public AnimationClip GetRandomIdleClip()
	{
	    if(bossIdleAnimClips == null || bossIdleAnimClips.Length <= 0 )
		{
			return null;
		}
		int randomIndex = Random.Range(0,bossIdleAnimClips.Length); 

		return bossIdleAnimClips[randomIndex];
	}

	public AnimationClip GetRandomAttackClip()
	{
	    if(bossAttackAnimClips == null || bossAttackAnimClips.Length <= 0 )
		{
			return null;
		}
		int randomIndex = Random.Range(0,bossAttackAnimClips.Length); 

		return bossAttackAnimClips[randomIndex];
	}

	public AnimationClip GetAttackClip(int life)
	{
	    if(bossAttackAnimClips == null || bossAttackAnimClips.Length <= 0 )
		{
			return null;
		}
		
		// Life is 1-based. Life 1 maps to index 0, and a life past the end clamps to the last
		// clip: with 3 clips, life 5 gives index 4, which returns clip 2. Life 0 or below returns
		// null.
		int attackIndex = life - 1;
		
		if(attackIndex >= bossAttackAnimClips.Length)
		{
			return bossAttackAnimClips[bossAttackAnimClips.Length-1];
		}
		else if(attackIndex >= 0)
		{
			return bossAttackAnimClips[attackIndex];
		}
		return null;
	}
	
	public AnimationClip GetBossLifeClip(int life)
	{
	   if(bossLifeAnimClips == null || bossLifeAnimClips.Length <= 0 )
		{
			return null;
		}
		
		int lifeIndex = life - 1;
		
		if(lifeIndex >= bossLifeAnimClips.Length)
		{
			return bossLifeAnimClips[bossLifeAnimClips.Length-1];
		}
		else if(lifeIndex >= 0)
		{
			return bossLifeAnimClips[lifeIndex];
		}
		return null;
	}

	public string GetBossLifeState(int life)
	{
	    if(bossLifeAnimationStates == null || bossLifeAnimationStates.Length <= 0 )
		{
			return string.Empty;
		}
		
		// Same clamp as the clip lookups, but it returns an empty string instead of null, and the
		// caller tests for that.
		int lifeIndex = life - 1;
		
		if(lifeIndex >= bossLifeAnimationStates.Length)
		{
			return bossLifeAnimationStates[bossLifeAnimationStates.Length-1];
		}
		else if(lifeIndex >= 0)
		{
			return bossLifeAnimationStates[lifeIndex];
		}
		return string.Empty;
	}

	public void PlayIdleAnimations()
	{
		AnimationClip idleClip = GetRandomIdleClip();
			
		// The random idle clip only gates playback and is used only while no life clip has played.
		if(idleClip != null && bossAnimation !=null)
		{
			if(lastClipPlayed!=null)
				bossAnimation.clip=lastClipPlayed;
			else
				bossAnimation.clip=idleClip;
				
			bossAnimation.Play();
		}

	}

	public void PlayAttackAnimations(int life)
	{
	    if(bossAnimation != null)
		{
			AnimationClip attackClip = GetAttackClip(life);
			if(attackClip != null)
			{
				bossAnimation.clip = attackClip;
				bossAnimation.Play();
			}
		}
	}

	public void PlayLifeAnimation(int life)
	{
	    // The Animation component takes priority, and the Animator state path runs only when no
	    // Animation is assigned or found in Awake.
	    if(bossAnimation != null)
		{
			AnimationClip lifeAnimClip = GetBossLifeClip(life);
			if(lifeAnimClip != null)
			{
				lastClipPlayed=lifeAnimClip;
				bossAnimation.clip = lifeAnimClip;
				bossAnimation.Play();
			}
		}
		else if(bossAnimator!=null)
		{
			string lifeAnimStateName=  GetBossLifeState(life);
			if(lifeAnimStateName != string.Empty)
			{
				bossAnimator.Play(lifeAnimStateName);
			}
		}
    }

	public void PlayDefeatedAnimation()
	{
       if(bossDefeatedAnimClip != null)
	   {
		   if(bossAnimation != null)
		   {
		       bossAnimation.clip = bossDefeatedAnimClip;
		       bossAnimation.Play();
		   }
		   else if(bossAnimator!=null)
		   {
			// The Animator must have a state named exactly like the defeat clip.
			bossAnimator.Play(bossDefeatedAnimClip.name);
		   }
	   }
	}

	public void OnAttackAnimationEnd()
	{
		// After an attack, playback returns to the last life clip if there is one, otherwise to a
		// random idle clip.
		PlayIdleAnimations();
	}

	public void onDefeatedAnimationEnd()
	{
	
	}
}
