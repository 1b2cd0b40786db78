/*
 * Skill that sends "SetTrappedTile", with the boss's GravityBoss component, to the parent of the
 * given transform.
 */
using UnityEngine;

public class ImprisonCubesSkill : ISkill
{
    private Transform targetTransform;

    public ImprisonCubesSkill(Transform trans)
    {
        targetTransform = trans;
    }

    public void Execute()
    {
        targetTransform.parent.SendMessage("SetTrappedTile", targetTransform.GetComponent<GravityBoss>());
    }

    public string GetStatement()
    {
        return "Locking dragons!";
    }
}
