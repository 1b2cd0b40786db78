/*
 * Manages particle effects as a scene singleton assigned in Awake. Named particle prefabs are
 * loaded from Resources once and cached by name. The Play methods instantiate them under
 * parentObject at the given objects' positions. They set render queue 4000 for UI effects and 3000
 * otherwise, and optionally schedule destruction. A second mechanism keeps one pre-instantiated
 * GravityParticleSystem per blocker type and per collectible type, loaded from the custom particle
 * folder. It is repositioned through SetupAt each time that type is played.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class ParticleHandler : MonoBehaviour 
{
	private static ParticleHandler _instance = null;
	public static ParticleHandler Instance
	{
		get { return _instance; }
	}
	
	private const string CUSTOM_PARTICLE_LOCATION = "Prefabs/Particles/CustomParticles";
	[SerializeField]
	private GameObject parentObject;
	[SerializeField]
	private string particlePrefabLocation = "Prefabs/Particles";
	
	/// <summary>
	/// Cache of prefabs keyed by the name passed in, such as "Bombs/AreaBombExpl", not by the full
	/// resource path.
	/// </summary>
	private Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();
	
	private Dictionary<BlockerType, GravityParticles.GravityParticleSystem> blockerParticles = new Dictionary<BlockerType, GravityParticles.GravityParticleSystem>();
	private Dictionary<CollectibleType, GravityParticles.GravityParticleSystem> collectiblesParticles= new Dictionary<CollectibleType, GravityParticles.GravityParticleSystem>();


	void Awake()
	{
		_instance = this;
	}
	
	void Start () 
	{
	}
	
	public GameObject GetParticlePrefab(string particleName)
	{
		if (loadedPrefabs.ContainsKey(particleName)) 
		{
			return loadedPrefabs[particleName];
		}
		
		Object particlePrefab = Resources.Load(particlePrefabLocation + "/" + particleName);
		// A missing prefab is not cached, so each later request for that name tries Resources.Load
		// again.
		if (particlePrefab == null)
			return null;
		
		GameObject particleGO = particlePrefab as GameObject;
		loadedPrefabs.Add(particleName, particleGO);
		return particleGO;
	}
	
	public void PlayParticle(string particleName, GameObject gameObjectToPart, bool isUIParticle, float timeUntilDestroy)
	{
		// Either a missing prefab or an unassigned parentObject makes this a silent no-op.
		if (GetParticlePrefab(particleName) == null || parentObject == null)
			return;
		
		// The second lookup is served from the cache filled by the check above.
		GameObject particleGO = Instantiate(GetParticlePrefab(particleName)) as GameObject;
		
		particleGO.transform.parent = parentObject.transform;
		particleGO.transform.localScale = Vector3.one;
		if (gameObjectToPart != null)
		{
			particleGO.transform.position = gameObjectToPart.transform.position;
			particleGO.transform.rotation = gameObjectToPart.transform.rotation;
		}
		// Keeps the local x and y from the target's world position but forces local z to -50.
		particleGO.transform.localPosition = new Vector3(particleGO.transform.localPosition.x, particleGO.transform.localPosition.y, -50);
		particleGO.name = particleName;
		particleGO.SetActive(true);
		
		ParticleSystem particle = particleGO.GetComponent<ParticleSystem>();
		if (particle != null)
		{
			if (isUIParticle)
			{
				// Accessing renderer.material gives this instance its own material copy, so
				// changing the queue does not alter the prefab's shared material.
				particle.renderer.material.renderQueue = 4000;
			} else if (!isUIParticle)
			{
				particle.renderer.material.renderQueue = 3000;
			}
			particle.Play();
		} else 
		{
			// Without a root ParticleSystem, each child system gets the render queue and is
			// started individually.
			ParticleSystem[] particleChildren = particleGO.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem pSys in particleChildren)
			{
				if (isUIParticle)
				{
					pSys.renderer.material.renderQueue = 4000;
				} else if (!isUIParticle)
				{
					pSys.renderer.material.renderQueue = 3000;
				}
				pSys.Play();
			}
		}
		
		if (timeUntilDestroy > 0)
		{
			// With zero or a negative delay the effect is never destroyed here and stays under
			// parentObject.
			Destroy(particleGO, timeUntilDestroy);
		}
	}

	/// <summary>
	/// Draws bursts at many objects with a single instance. Emission is turned off, the instance is
	/// moved to each object's position, and Emit is called there.
	/// </summary>
	public void PlayParticlesAt(string particleName, List<GameObject> gameObjects, bool isUIParticle, float timeUntilDestroy, int maxEmmission = 20)
	{
		GameObject particlePrefab = GetParticlePrefab(particleName);
		if (particlePrefab == null || parentObject == null)
			return;

		if(gameObjects.Count <= 0)
			return;

		GameObject particleGO = Instantiate(particlePrefab) as GameObject;
		ParticleSystem particle = particleGO.GetComponent<ParticleSystem>();
		if(particle == null)
			return;

		ParticleSystem children = null;
		// Only the first child that has a ParticleSystem is used as the secondary emitter.
		for(int i = 0; i < particleGO.transform.childCount; i++)
		{
			children = particleGO.transform.GetChild(i).GetComponent<ParticleSystem>();
			if(children != null)
				break;
		}

		particleGO.transform.parent = parentObject.transform;
		particleGO.transform.localScale = Vector3.one;
		particleGO.name = particleName;
		particleGO.SetActive(true);

		if (isUIParticle)
		{
			particle.renderer.material.renderQueue = 4000;
		} 
		else if (!isUIParticle)
		{
			particle.renderer.material.renderQueue = 3000;
		}

		particle.enableEmission = false;
		int emissionCountPerParticle = maxEmmission;
		// Capacity is 1.5 times maxEmmission per object; for example, 20 and 4 objects give 120,
		// while each object actually emits 20/2 = 10, so 40 in total.
		particle.maxParticles = (int)((maxEmmission) * (gameObjects.Count) * (1.5f));
		int childrenEmmissionCount = 3;
		if(children != null)
		{
			children.gameObject.SetActive(true);
			children.renderer.material.renderQueue = particle.renderer.material.renderQueue;
			// Capacity is six per object, and each object emits three child particles.
			children.maxParticles = (gameObjects.Count) * (6);
			children.enableEmission = false;
		}

		for(int i = 0; i < gameObjects.Count; i++)
		{
			GameObject xformGO = gameObjects[i];
			// Null entries are skipped but still count toward both capacities above.
			if(xformGO != null)
			{
				particleGO.transform.position = xformGO.transform.position;
				particleGO.transform.rotation = xformGO.transform.rotation;
				// Integer division: an odd maxEmmission such as 21 gives 10 particles per object.
				particle.Emit(emissionCountPerParticle/2);
				if(children != null)
				{
					children.gameObject.transform.position = xformGO.transform.position;
					children.Emit(childrenEmmissionCount);
				}
			}
		}
		// After all bursts, the instance is moved to a fixed world position (0, 3, -10).
		particleGO.transform.position = new Vector3(0, 3, -10);
		
		if (timeUntilDestroy > 0)
		{
			Destroy(particleGO, timeUntilDestroy);
		}
	}

	public void AddBlockerParticle(BlockerType btype, string particleName)
	{
		// The first registration for a type wins; later calls with another name are ignored.
		if(blockerParticles.ContainsKey(btype))
			return;

		if(particleName == null || particleName == String.Empty)
			return;

		Object o = Resources.Load(CUSTOM_PARTICLE_LOCATION + "/" + particleName);
		if(o != null)
		{
			GameObject g = Instantiate(o) as GameObject;
			g.transform.parent = this.transform;
			GravityParticles.GravityParticleSystem gps = g.GetComponent<GravityParticles.GravityParticleSystem>();
			// The instance is parented to this handler and stored even if it has no
			// GravityParticleSystem component.
			blockerParticles.Add(btype, gps);
		}
		else
			Debug.LogWarning("Null particle: " + CUSTOM_PARTICLE_LOCATION + "/" + particleName);
	}
	
	public void PlayBlockerParticle(BlockerType btype, Transform xform)
	{
		if(blockerParticles.ContainsKey(btype))
		{
			GravityParticles.GravityParticleSystem gps = blockerParticles[btype];
			// The same instance is reused on every play; types that were never registered do
			// nothing.
			gps.SetupAt(xform);
		}
	}
	
	

	/// <summary>
	/// Works like AddBlockerParticle but fills the collectible table, with the same first-wins and
	/// empty-name rules.
	/// </summary>
	public void AddCollectibleParticle(CollectibleType ctype, string particleName)
	{
		if(collectiblesParticles.ContainsKey(ctype))
			return;
		
		if(particleName == null || particleName == String.Empty)
			return;
		
		Object o = Resources.Load(CUSTOM_PARTICLE_LOCATION + "/" + particleName);
		if(o != null)
		{
			GameObject g = Instantiate(o) as GameObject;
			g.transform.parent = this.transform;
			GravityParticles.GravityParticleSystem gps = g.GetComponent<GravityParticles.GravityParticleSystem>();
			collectiblesParticles.Add(ctype, gps);
		}
		else
			Debug.LogWarning("Null particle: " + CUSTOM_PARTICLE_LOCATION + "/" + particleName);
	}
	
	public void PlayCollectibleParticle(CollectibleType ctype, Transform xform)
	{
		if(collectiblesParticles.ContainsKey(ctype))
		{
			GravityParticles.GravityParticleSystem gps = collectiblesParticles[ctype];
			gps.SetupAt(xform);
		}
	}
}
