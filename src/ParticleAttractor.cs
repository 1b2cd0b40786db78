/*
 * Drives a one-shot particle effect through a state machine advanced in Update. Setup stores the
 * count and a completion callback, then starts emission. After startDelay the particles are
 * emitted at startSize. After attractTimeDelay the system is paused and its particles are moved by
 * hand. They are released one every particleAttractInterval and pulled toward the target. When the
 * last particle is within 0.2 units, the callback runs, a sound plays, and after
 * particleDestroyDelay the particles are cleared and the GameObject destroyed.
 */
using UnityEngine;
using System;

public class ParticleAttractor : MonoBehaviour {
	[SerializeField] int particleCount;
	[SerializeField] float startSize;
	[SerializeField] float endSize;

	[SerializeField] float startDelay;
	[SerializeField] float attractTimeDelay;
	[SerializeField] float attractSpeed;
	[SerializeField] float particleAttractInterval;
	[SerializeField] float particleDestroyDelay;

	[SerializeField] Transform targetAttractor;
	[SerializeField] string attractorObjectTag;

	/// <summary>
	/// Inspector switch: when set, the effect and its GameObject are destroyed on the next frame.
	/// </summary>
	[SerializeField] bool clearParticles;

	private Action onAttractEnded;

	private ParticleSystem particleSystem;
	private ParticleSystem.Particle[] particleList;

	private float maxDistance;
	private float minDistance;

	private AttractorState attractorState;
	private float timer;

	private float particleDestroyTimer;

	private int particleIndex;

	void Start () {
		if(targetAttractor == null){
			Debug.LogError("Set an attractor first!");
			return;
		}
		particleSystem = gameObject.GetComponent<ParticleSystem>();
		// Distance in the XY plane only; z is ignored.
		maxDistance = Vector2.Distance(transform.position, targetAttractor.position);
	}

	void Update () {
		if(clearParticles)
		{
			DestroyAllParticles();
			clearParticles = false;
		}

		switch(attractorState)
		{
		case AttractorState.CREATE_PARTICLE:
			timer += Time.deltaTime;
			if(timer > startDelay)
			{
				CreateParticle();
				ChangeState(AttractorState.ATTRACT_DELAY);
				timer = 0;
			}
			break;
		case AttractorState.ATTRACT_DELAY:
			timer += Time.deltaTime;
			if(timer > attractTimeDelay)
			{
				// Pausing stops the system's own simulation, so from here only AttractParticles
				// moves the particles.
				particleSystem.startSpeed = 0;
				particleSystem.Pause();
				ChangeState(AttractorState.ATTRACT_PARTICLE);
				timer = 0;
			}
			break;
		case AttractorState.ATTRACT_PARTICLE:
			AttractParticles();
			break;
		case AttractorState.FINISH:
			particleDestroyTimer += Time.deltaTime;
			if(particleDestroyTimer > particleDestroyDelay)
			{
				ChangeState(AttractorState.NONE);	
				particleDestroyTimer = 0;
				DestroyAllParticles();
			}
			break;
		}
	}

	public void Setup(int particleCount, Action onAttractEnded)
	{
		this.particleCount = particleCount;
		this.onAttractEnded = onAttractEnded;
		if(targetAttractor == null)
			targetAttractor = GameObject.FindGameObjectWithTag(attractorObjectTag).transform;
		ChangeState(AttractorState.CREATE_PARTICLE);
	}

	private void ChangeState(AttractorState state)
	{
		attractorState = state;
	}

	private void CreateParticle()
	{
		particleSystem.Emit(particleCount);

		// The array is sized from the live particle count, which may differ from particleCount if
		// the system caps its particles.
		particleList = new ParticleSystem.Particle[particleSystem.particleCount];
		particleSystem.GetParticles(particleList);
		for(int i = 0; i < particleList.Length; i++)
		{
			particleList[i].size = startSize;
		}
		particleSystem.SetParticles(particleList, particleList.Length);
	}

	private void AttractParticles()
	{ 
		// Releases one more particle each interval; particles with index at or above particleIndex
		// stay where they are.
		if(particleIndex < particleCount)
		{
			timer += Time.deltaTime;
			if(timer > particleAttractInterval)
			{
				particleIndex++;
				timer = 0;
			}
		}
		particleList = new ParticleSystem.Particle[particleSystem.particleCount];
		particleSystem.GetParticles(particleList);

		for(int i = 0; i < Mathf.Min(particleIndex, particleList.Length); i++)
		{
			float distance = Vector2.Distance(particleList[i].position, targetAttractor.position);
			
			// Dividing by distance makes each frame's move about attractSpeed×deltaTime units. For
			// example, distance 4, speed 2 and deltaTime 0.5 give step 0.25, a move of 1 unit.
			// Once the step reaches 1, the particle snaps onto the target.
			float step = (Time.deltaTime * attractSpeed) / distance;
			step = Mathf.Clamp01(step);
			particleList[i].position = Vector3.Lerp(particleList[i].position, targetAttractor.position, step);
			// Size follows the per-frame step, not overall progress, so particles shrink or grow
			// toward endSize as they close in.
			particleList[i].size = Mathf.Lerp(startSize, endSize, step);

			// Completion is checked only on the last particle, and only after it has been
			// released. The distance is the one measured before this frame's move. onAttractEnded
			// is invoked directly, so Setup must have supplied it.
			if(i == Mathf.Min(particleCount, particleList.Length) - 1 && distance < 0.2f)
			{
				onAttractEnded();
				ChangeState(AttractorState.FINISH);
				SoundManager.Instance.PlaySFX("gold_received", 0f, 1f);
			}
		}

		particleSystem.SetParticles(particleList, particleList.Length);
	}

	private void DestroyAllParticles()
	{
		particleSystem.Clear();
		Destroy(gameObject);
	}
}
