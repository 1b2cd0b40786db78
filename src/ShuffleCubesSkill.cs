/*
 * Skill that starts the BossSwinger on the boss's transform, whose swing can in turn start tile
 * shuffling; with no swinger it only logs a message.
 */
using UnityEngine;

public class ShuffleCubesSkill : ISkill
{
    private Transform targetTransform = null;

    public ShuffleCubesSkill(Transform trans)
    {
        targetTransform = trans;
    }

    public void Execute()
    {
        if (targetTransform != null)
        {
            BossSwinger bossSwinger = targetTransform.GetComponent<BossSwinger>();

            if (bossSwinger != null)
            {
                bossSwinger.StartSwing();
            }
            else
            {
                Debug.Log("Cannot find BossSwinger");
            }
        }
    }

    public string GetStatement()
    {
        return "Shuffling Dragons!";
    }
}
