/*
 * Boss skill that drops an obstacle. Execute waits either for the boss's skill effect to finish or
 * for a countdown of skillDelay seconds. It then sends "CreateBossBlocker", with the boss, to the
 * boss's parent object.
 */
using UnityEngine;
using System.Collections;
using GravityAnimatedEffects;

public class DumpObstacleSkill : ISkill
{
    private GravityBoss boss;
    private float skillDelay;

    private CountdownTimer skillTimer;

    public DumpObstacleSkill(GravityBoss boss)
    {
        this.boss = boss;
    }

    public void Execute()
    {
        GameObject skillVfx = boss.GetSkillVfx();

        if (skillVfx != null)
        {
            // The returned effect length becomes the wait before the blocker is created; the
            // coroutine runs on the boss, so it stops if the boss is deactivated.
            float createTileTime = GravityEffectsHandler.Instance.CreateAnimatedEffect(skillVfx, true);

            boss.StartCoroutine(CreateBlocker(createTileTime));
        }
        else
        {
            // One timer object is created lazily under the boss and reused on later attacks.
            if (skillTimer == null)
            {
                GameObject skillTimerObj = new GameObject("skillTimer");
                skillTimerObj.transform.parent = boss.transform;
                skillTimer = skillTimerObj.AddComponent<CountdownTimer>();
            }

            skillTimer.SetupTimer(skillDelay);
            skillTimer.onTimerEnded = new CountdownTimer.TimerEnded(ProcessBossSkill);
            skillTimer.StartTimer();
        }
    }

    private IEnumerator CreateBlocker(float time)
    {
        yield return new WaitForSeconds(time);

        boss.transform.parent.SendMessage("CreateBossBlocker", boss);
    }

    public string GetStatement()
    {
        return "Barrel attack!";
    }

    public void SetSkillDelay(float delay)
    {
        skillDelay = delay;
    }

    public void ProcessBossSkill()
    {
        boss.transform.parent.SendMessage("CreateBossBlocker", boss);
    }
}
