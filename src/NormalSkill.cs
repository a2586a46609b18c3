/*
 * Skill asset with no effect: locking and unlocking do nothing.
 */
using UnityEngine;
using AdvancedInspector;

[CreateAssetMenu(fileName = "BasicSkill", menuName = "Skills/Basic")]
public class NormalSkill : Skill
{

    protected override void LockSkill()
    {

    }

    protected override void UnlockSkill()
    {

    }
}
