/*
 * Arc attack whose Fire does nothing beyond the base Fire.
 */
using UnityEngine;

public class AttackBehaviour_Arc : AttackBehaviour
{
    public override void Fire(GameUnit attacker, GameUnit target)
    {
        base.Fire(attacker, target);
    }
}
