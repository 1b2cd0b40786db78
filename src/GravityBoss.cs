/*
 * Drives a boss fight. Start builds the skill list from the use flags, clones referenceBlocker as
 * an inactive template for the blocker handler, and subscribes to move, intro and goal events.
 * PlayerTurnFinished counts the player's turns, and every attackRate-th turn runs a random skill,
 * plays the attack sound and announces a statement. DoSkill and SetBossLife speak through
 * BossStatement, which shares a two-second cooldown with Update, so a statement made inside that
 * window is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityAnimatedEffects;


public class GravityBoss : MonoBehaviour 
{
    /// <summary>
    /// Only the value 2 is checked, in BossStatement, to offset where the statement appears.
    /// </summary>
    [SerializeField] private int id;

    [Header("Boss Skills")]
    [SerializeField] private bool useDumpObstacles;
    [SerializeField] private bool useRemoveElement;
    [SerializeField] private bool useInfectCubes;
    [SerializeField] private bool useShuffleCubes;
    [SerializeField] private bool useImprisonCubes;

    [Header("Boss Attack Settings")]
    [SerializeField] private GravityBlocker referenceBlocker;
    [SerializeField] private TileType targetTileType;
	[SerializeField] private string bossAttackKey;
	[SerializeField] private string[] bossCommentKey;
	/// <summary>
	/// PopulateCommentStrings fills this from bossCommentKey, index for index; SetBossLife picks
	/// from it at random.
	/// </summary>
	private string[] localizedBossComments;

    [Header("Boss Visual Settings")]
    [SerializeField] private GameObject skillVFX;
    [SerializeField] private Animator animator;
    [SerializeField] private BossAnimationControl bossAnimControl;

    /// <summary>
    /// The GravityBlocker on this object. Start requires it, and DoSkill, BossDamaged and
    /// ApplyShake read its hit points or push it.
    /// </summary>
    private GravityBlocker blocker;
    private int playerTurnCounter; //keeps track of how many times a turn still used

    [Header("Others")]
    public bool allowDamage = false;
    private int damageCounter;
    /// <summary>
    /// The horizontal push range is plus or minus SHAKE_FORCE_X; the vertical range runs from half
    /// of SHAKE_FORCE_Y up to all of it.
    /// </summary>
    private float SHAKE_FORCE_X = 130f;
    private float SHAKE_FORCE_Y = 1000f;


    /// <summary>
    /// An attack fires when the turn counter is a multiple of this value.
    /// </summary>
    [SerializeField] private int attackRate = 5;
    [SerializeField] private int attackAmount = 1;
    [SerializeField] private float skillDelay = 0.2f;
    [SerializeField] private string attackSFX = string.Empty;

    /// <summary>
    /// Start adds skills in a fixed order, and PlayerTurnFinished picks one uniformly at random.
    /// </summary>
    private List<ISkill> skillList = new List<ISkill>();
    /// <summary>
    /// BossStatement clears this flag and sets the timer to 2 seconds; Update counts the timer down
    /// and restores the flag.
    /// </summary>
    private bool allowStatement = true;
    private float allowStatementTimer = 2f;
    /// <summary>
    /// Cleared by BlockerDestroyed and never set again.
    /// </summary>
    private bool allowAttack = true;

    public GravityBlocker ReferenceBlocker
    {
        get
        {
            return referenceBlocker;
        }
    }

    public int AttackAmount
    {
        get
        {
            return attackAmount;
        }
    }

    private void Start () 
    {
        // The child CubeTaker and InfectionPotion serve as templates that RemoveElementSkill and
        // InfectCubesSkill clone on each attack; either stays null when absent.
        CubeTaker ct = gameObject.GetComponentInChildren<CubeTaker>();

        GameObject refCubeTaker = null;

        if (ct != null)
        {
            refCubeTaker = ct.gameObject;
        }

        InfectionPotion ip = gameObject.GetComponentInChildren<InfectionPotion>();

        GameObject refInfectionPotion = null;

        if (ip != null)
        {
            refInfectionPotion = ip.gameObject;
        }

        playerTurnCounter = 0;
        skillList.Clear();

        if (useDumpObstacles)
        {
            DumpObstacleSkill dumpSkill = new DumpObstacleSkill(this);
            dumpSkill.SetSkillDelay(skillDelay);
            skillList.Add(dumpSkill);
        }
        if (useRemoveElement)
        {
            //check if there's a reference to an objective
            GravityObjective objectiveSetting = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.COLLECT_CUBES);
            // Stays null when there is no collect-cubes objective, and is passed on as it is.
            List<TileType> targetTileTypes = null;
            if (objectiveSetting != null)
            {
                targetTileTypes = objectiveSetting.GetTargetCubeTypes();
            }

            skillList.Add(new RemoveElementSkill(attackAmount, targetTileTypes, refCubeTaker));
        }
        if (useImprisonCubes)
        {
            skillList.Add(new ImprisonCubesSkill(transform));
        }
        if (useInfectCubes)
        {
            skillList.Add(new InfectCubesSkill(attackAmount, refInfectionPotion, this));
        }
        if (useShuffleCubes)
        {
            skillList.Add(new ShuffleCubesSkill(transform));
        }

        blocker = GetComponent<GravityBlocker>();
        // Damage is accepted only when allowDamage is set; DoSkill checks this flag before its
        // hit-point test.
        blocker.destroyable = allowDamage;

        EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_BOSS_MOVE, MoveToTarget);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_INTRO_FINISHED, PlayEntranceAnimation);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMEGOALS_ACHIEVED, GoalsAchieved);
        
        PopulateCommentStrings();

        // for story mode level 1, the intro animation will play at EventNames.INGAME_INTRO_FINISHED
        // this will prevent the Idle_akt1 animation from playing at the first frame
        if (bossAnimControl != null && GravityInGame.GamePlayVariables.Level != 40)
        {
            bossAnimControl.PlayIdleAnimations();
        }

        // An empty inspector value falls back to the "boss_attack" sound.
        if (attackSFX == string.Empty)
        {
            attackSFX = "boss_attack";
        }

        if (referenceBlocker != null)
        {
            // The copy sits beside the boss under the same parent, inactive, and is handed to the
            // blocker handler as bossReferenceBlocker.
            GravityBlocker blockerRef = Object.Instantiate(referenceBlocker) as GravityBlocker;
            GamePlayManager.Instance.GetBlockerHandler().bossReferenceBlocker = blockerRef;
            blockerRef.transform.parent = transform.parent;
            blockerRef.gameObject.SetActive(false);
            blockerRef.name = "referenceBossBlocker";
        }
    }

	private void PopulateCommentStrings()
	{
		// Each key is localized once here, and the result for key i lands at index i.
		localizedBossComments = new string[bossCommentKey.Length];
		for(int i = 0; i < localizedBossComments.Length; i++)
		{
			localizedBossComments[i] = Localization.Get(bossCommentKey[i]);
		}
	}

    public void GoToThrone()
    {
        // Posts the move event that this boss observes in Start, so MoveToTarget receives these
        // coordinates; it reads only x and y, so the z value has no effect.
        Parameters bossParams = new Parameters();
        Vector3 endPos = new Vector3(0.17f, -2.63f, 0f);
        bossParams.PutExtra("x", endPos.x);
        bossParams.PutExtra("y", endPos.y);
        bossParams.PutExtra("z", endPos.z);

        EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_MOVE, bossParams);
    }

    public void PlayEntranceAnimation()
    {
        // Only level 40 plays this clip, found on a child named "bossKnightAnim"; a missing child
        // or Animation is skipped.
        if (GravityInGame.GamePlayVariables.Level == 40)
        {
            Debug.Log("PlayEntranceAnimation()");

            Transform animationTransform = gameObject.transform.FindChild("bossKnightAnim");

            if (animationTransform != null)
            {
                Animation animation = animationTransform.GetComponent<Animation>();

                if (animation != null)
                {
                    animation.Play("bossKnightAnimEntrance");
                }
            }
        }
    }

    private void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_BOSS_MOVE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_INTRO_FINISHED);
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_GAMEGOALS_ACHIEVED, GoalsAchieved);
    }
    
    private void Update () 
    {
        if (! allowStatement)
        {
            // Counts the statement cooldown down from 2 seconds; it stays at or below zero until
            // BossStatement resets it.
            allowStatementTimer -= Time.deltaTime;
            
            if (allowStatementTimer <= 0f)
            {
                allowStatement = true;
            }
        }

        if (animator != null)
        {
            // Once the animator reaches any of the four exitShake states, IsHit is cleared, so
            // each hit triggers one shake.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("exitShake01") || 
                animator.GetCurrentAnimatorStateInfo(0).IsName("exitShake02") ||
                animator.GetCurrentAnimatorStateInfo(0).IsName("exitShake03") ||
                animator.GetCurrentAnimatorStateInfo(0).IsName("exitShake04"))
            {
                animator.SetBool("IsHit", false);
            }
        }
    }

    /// <summary>
    /// Each press of W, A, S or D moves the boss 0.5 units. W also tilts it to 45 degrees and the
    /// other keys reset the tilt to 0; frames without one of these presses change nothing.
    /// </summary>
    public void MovementTest()
    {
        Vector3 pos = Vector3.zero;
        float angleZ = 0f;
                
        if (Input.GetKeyDown(KeyCode.W))
        {
            angleZ = 45;
            pos.y = 0.5f;
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            pos.y = -0.5f;
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            pos.x = -0.5f;
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            pos.x = 0.5f;
        }
        
        if (pos.x != 0 || pos.y != 0)
        {
            Vector3 newPos = gameObject.transform.position;
            newPos += pos;
            gameObject.transform.position = newPos;
            
            Vector3 angle = transform.eulerAngles;
            transform.eulerAngles = new Vector3(angle.x, angle.y, angleZ);
        }
    }
    
    public void PlayerTurnFinished()
    {
        if (!allowAttack)
        {
            return;
        }

        //boss doesnt strike on goals achieved
        if (GameRules.Instance.GetObjectives().CheckComplete(true))
        {
            return;
        }

        // Turns are not counted while attacks are disabled or while the goals are complete.
        playerTurnCounter++;

        // With attackRate 5, turns 5, 10 and 15 attack, and turns 2, 7 and 12 play the ready sound
        // three turns early. With attackRate 1 every turn attacks; with 2 or less the remainder is
        // never 2, so the ready sound never plays.
        if ((playerTurnCounter % attackRate) == 0)
        {
            int targetIndex = Random.Range(0, skillList.Count);
            DoSkill(skillList[targetIndex]);
			SoundManager.Instance.PlaySFX(attackSFX, 0f, 1f);
        }
        else if ((playerTurnCounter % attackRate) == 2)
        {
            SoundManager.Instance.PlaySFX("boss_attack_ready", 0f, 1f);
        }
    }

    private void DoSkill(ISkill skill)
    {
        // A damageable boss with no hit points left performs no skill, statement or attack
        // animation.
        if (blocker.destroyable)
        {
            if (blocker.HitPoints <= 0)
            {
                return;
            }
        }


        // Execute must run before GetStatement, because RemoveElementSkill and InfectCubesSkill
        // set their statement text during Execute.
        skill.Execute();
        string statement = skill.GetStatement();

        // A non-empty localization of bossAttackKey replaces the skill's own statement; an empty
        // result keeps the skill's text.
        if (bossAttackKey != null && bossAttackKey.Length > 0)
        {
            string localizedStatement = Localization.Get(bossAttackKey);

            if (localizedStatement.Length > 0)
            {
                statement = localizedStatement;
            }
        }

        BossStatement(statement);

        if (bossAnimControl != null)
        {
            bossAnimControl.PlayAttackAnimations(blocker.HitPoints);
        }
    }

    public void BossDamaged()
    {
        damageCounter++;

        // The tutorial event is posted only on the first hit.
        if (damageCounter == 1)
        {
            Parameters tutorialParams = new Parameters();
            tutorialParams.PutExtra("event", 9);
            tutorialParams.PutExtra("amount", 1);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);
        }

        if (animator != null)
        {
            // The animator always gets the current HP, but IsHit is raised only while the boss is
            // alive; Update clears it again.
            animator.SetInteger("HP", blocker.HitPoints);

            if (blocker.HitPoints > 0)
            {
                animator.SetBool("IsHit", true);
            }
        }

        GamePlayMetrics.Instance.LogBossDamaged();

        // Also plays the life animation and may show a random comment, subject to the statement
        // cooldown.
        SetBossLife(blocker.HitPoints);

        if (blocker.HitPoints > 0)
        {
            ApplyShake();
        }
    }
    
    public void ApplyShake()
    {
        if (blocker != null)
        {
			if (GravityInGame.GamePlayVariables.AllowPhysicsEffects)
			{
				// With the current constants, this random push is bounded to -130..130
				// horizontally and 500..1000 vertically.
				blocker.ApplyRandomForceWithLimit(-SHAKE_FORCE_X, SHAKE_FORCE_X, SHAKE_FORCE_Y / 2, SHAKE_FORCE_Y);
			}
        }

        if (GravityInGame.GamePlayVariables.AllowAnimationEffects)
        {
            // The shake is independent of the physics push; it needs only animation effects to be
            // allowed and a GravityShaker among the children.
            GravityShaker shaker = gameObject.GetComponentInChildren<GravityShaker>();
            
            if (shaker != null)
            {
                shaker.StartShake();
            }
        }
    }

    public void SetBossLife(int life)
    {
        if (bossAnimControl != null)
        {
            bossAnimControl.PlayLifeAnimation(life);
        }

		// With no comments, Random.Range(0, 0) returns 0, which fails the check, so nothing is
		// said; otherwise every drawn index is valid.
		int randomValue = Random.Range(0, localizedBossComments.Length);

		if (randomValue < localizedBossComments.Length)
		{
			BossStatement(localizedBossComments[randomValue]);
		}
    }

    public void BlockerDestroyed()
    {
        // Stops future attacks only; PlayerTurnFinished returns before counting turns.
        allowAttack = false;
    }

    public GameObject GetSkillVfx()
    {
        return skillVFX;
    }

    public void BossStatement(string statement)
    {
        if (! allowStatement)
        {
            return;
        }

        Vector3 commentPos = transform.position;

        if(id == 2)
        {
            // Boss 2's statement is shifted 2.5 right and 0.5 down from its position.
            commentPos.x+=2.5f;
            commentPos.y-=.5f;
        }

        GravityEffectsHandler.Instance.CreateStatementEffect(statement, commentPos, 3f);
        // Showing a statement restarts the 2-second cooldown.
        allowStatement = false;
        allowStatementTimer = 2f;
    }

    public void MoveToTarget(Parameters bparams)
    {
        GravitySimpleMover moveTween = gameObject.GetComponent<GravitySimpleMover>();

        // An existing mover is reused rather than adding another component.
        if (moveTween == null)
        {
            moveTween = gameObject.AddComponent<GravitySimpleMover>();
        }

        if (moveTween != null)
        {
            Vector3 bossEndPos = gameObject.transform.position;
            bossEndPos.x = bparams.GetFloatExtra("x", bossEndPos.x);
            bossEndPos.y = bparams.GetFloatExtra("y", bossEndPos.y);
            moveTween.start = gameObject.transform.position;
            moveTween.end = bossEndPos;
            moveTween.travelTime = 0.5f;
            moveTween.onStopped = new GravitySimpleMover.StoppedMoving(OnStopped);

            
            // The collider becomes a trigger for the 0.5-second tween so the boss passes through
            // other bodies; OnStopped turns collision back on.
            Collider2D catapultCollider = gameObject.GetComponent<Collider2D>();
            catapultCollider.isTrigger = true;

            moveTween.StartMoving();
        }
    }

    public void OnStopped()
    {
        Collider2D catapultCollider = gameObject.GetComponent<Collider2D>();
        catapultCollider.isTrigger = false;

        EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_POSITIONED);

        // This local shadows the blocker field but reads the same component; turning off Kinematic
        // lets physics act on the boss once it is in place.
        GravityBlocker blocker = GetComponent<GravityBlocker>();
        if (blocker != null)
        {
            blocker.Kinematic = false;
        }
    }

    public void OnAttackAnimationEnd()
    {
    }

    public void PlayAttackAnimation()
    {
        
    }

    public void PlayIdleAnimation()
    {
        
    }

    public void GoalsAchieved(Parameters parameters)
    {
        if (bossAnimControl != null)
        {
            bossAnimControl.PlayDefeatedAnimation();
        }

        //stage 5 boss will exit from win
        if (!allowDamage && gameObject.name.ToLower() == "boss_5")
        {
            // The body child is found by name; its BanditBossMover starts the drop and the body is
            // then deactivated.
            Transform bodyTr = gameObject.transform.FindChild("body");

            if (bodyTr != null)
            {
                BanditBossMover boss = bodyTr.gameObject.GetComponentInChildren<BanditBossMover>();
                if (boss != null)
                {
                    boss.StartDrop();
                }

                bodyTr.gameObject.SetActive(false);
            }
        }
    }
}
