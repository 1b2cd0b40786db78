/*
 * Skill that plays the boss's effect and spawns attackAmount copies of the infection potion
 * template, setting each one up. If any potion is set up, touch input and a black overlay are held
 * for 3.7 seconds.
 */
using UnityEngine;
using GravityAnimatedEffects;

public class InfectCubesSkill : ISkill
{
    private int attackAmount;
    private GameObject refInfectionPotion;
    private GravityBoss boss;
    private string statement = string.Empty;

    public InfectCubesSkill(int attackAmount, GameObject refInfectionPotion, GravityBoss boss)
    {
        this.attackAmount = attackAmount;
        this.refInfectionPotion = refInfectionPotion;
        this.boss = boss;
    }

    public void Execute()
    {
        GameObject skillVfx = boss.GetSkillVfx();
        float createEffectTime = GravityEffectsHandler.Instance.CreateAnimatedEffect(skillVfx, true);

        statement = "Attack!";

        bool hasSetInfection = false;

        for (int i = 0; i < attackAmount; i++)
        {
            GameObject infectionObj = Object.Instantiate(refInfectionPotion) as GameObject;

            InfectionPotion ip = infectionObj.GetComponent<InfectionPotion>();

            if (ip != null)
            {
                ip.gameObject.SetActive(true);
                ip.Setup();
                hasSetInfection = true;
            }

            // The statement becomes "Infecting dragon!" whenever attackAmount is at least 1, even
            // if no copy had an InfectionPotion; with 0 it stays "Attack!".
            statement = "Infecting dragon!";
        }


        if (hasSetInfection)
        {
            GameInput.Instance.DelayTouch(3.7f);
            GravityEffectsHandler.Instance.ShowBlackEffect(3.7f);
        }
    }

    public string GetStatement()
    {
        return statement;
    }
}
