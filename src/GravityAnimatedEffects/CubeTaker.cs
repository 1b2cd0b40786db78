/*
 * Carries a tile's visual off the board with a two-part Animation sequence. Setup puts this object
 * on the tile's animation object and, with takeCube, reparents that object under baseObject and
 * moves its sprites to the Foreground sorting layer, then starts the intro. OnIntroFinished tells
 * the tile it was destroyed or infected by the boss and starts the outro. OnOutroFinished restores
 * the start position and destroys this object. If a clip is missing, the matching finished method
 * runs at once; otherwise it must be called from elsewhere when the clip ends.
 */
using UnityEngine;

namespace GravityAnimatedEffects
{
	/**
	 * SCRIPT: Cin scene transitions for the first boss, works with Animation Components
	 */
	public class CubeTaker : MonoBehaviour 
	{
		[SerializeField]
		AnimationClip introClip;
		[SerializeField]
		AnimationClip outroClip;

		[SerializeField]
		GameObject baseObject;

		[SerializeField]
		bool takeCube = true;
		[SerializeField]
		bool infectCube = false;

		GameObject tileObject;
		GameObject targetObject;
		Vector3 originPosition;

		enum TakerStates
		{
			NONE,
			INTRO,
			OUTRO
		}
		TakerStates state;

		// Use this for initialization
		void Awake () 
		{
			// This Awake position is the one OnOutroFinished restores.
			this.originPosition = base.gameObject.transform.position;
			state = TakerStates.NONE;
		}
		
		// Use this for initialization
		void Start () 
		{}
		
		// Update is called once per frame
		void Update () 
		{
			// keep the clamp movable to the be the same as the target (this is a backup)
			if(targetObject != null)
			{
				// Only in INTRO does this object follow the target, with z forced to 0 as in
				// Setup.
				if(state == TakerStates.INTRO)
				{
					Vector3 pos = targetObject.transform.position;
					pos.z = 0;
					base.gameObject.transform.position = pos;
				}
			}
		}
		
		public void Setup(GravityTile tile)
		{
			if(tile == null)
			{
				Debug.LogWarning("Cube to take is null");
				return;
			}
			
			tileObject = tile.gameObject;
			targetObject = tile.GetAnimation().gameObject;
			
			gameObject.SetActive(true);
			
			Vector3 pos = targetObject.transform.position;
			pos.z = 0;
			base.gameObject.transform.position = pos;
			
			if(takeCube)
			{
				// Reparenting makes the tile's visual follow baseObject while the clips play.
				this.targetObject.transform.parent = this.baseObject.transform;
				this.targetObject.layer = this.gameObject.layer;
				
				SpriteRenderer[] spriteRends = this.targetObject.GetComponentsInChildren<SpriteRenderer>(true);
				
				foreach (SpriteRenderer comp in spriteRends)
				{
					comp.sortingLayerName = "Foreground";
				}
			}
			
			this.StartIntro();
		}
		
		public void StartIntro()
		{
			this.state = TakerStates.INTRO;
			
			if(introClip != null)
			{
				this.gameObject.animation.clip = this.introClip;
				this.gameObject.animation.Play ();
			}
			else
			{
				this.OnIntroFinished();
			}
		}
		
		public void OnIntroFinished()
		{		
			if(tileObject != null)
			{
				GravityTile gt = this.tileObject.GetComponent<GravityTile>();
				if(gt != null)
				{
					if(this.takeCube)
						gt.DestroyedByBoss();

					if(this.infectCube)
						gt.InfectedByBoss();
				}
			}
			
			this.StartOutro();
		}
		
		public void StartOutro()
		{
			this.state = TakerStates.OUTRO;
			if(outroClip != null)
			{
				this.gameObject.animation.clip = this.outroClip;
				this.gameObject.animation.Play ();
			}
			else
			{
				this.OnOutroFinished();
			}
		}
		
		public void OnOutroFinished()
		{
			this.state = TakerStates.NONE;
			
			this.gameObject.animation.Stop();
			this.gameObject.transform.position = originPosition;
			this.gameObject.SetActive(false);
			
			Destroy (gameObject);
		}
	}
}
