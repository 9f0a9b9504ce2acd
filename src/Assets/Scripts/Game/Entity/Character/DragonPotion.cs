/*
 * While active, shifts the target unit's attack speed by m_AttackSpeedModifier and attaches a copy
 * of the particle effect to its halo node. After m_EffectDuration seconds, a coroutine subtracts
 * the same amount and destroys the effect, so -0.3 is added and later removed.
 */
using UnityEngine;
using System.Collections;

public class DragonPotion : AbilityBehaviour
{
    public ParticleSystem   m_Effect;
    public float            m_AttackSpeedModifier = -0.3f;
    public float            m_EffectDuration = 15f;
	
	public override void Activate(Ability ability)
	{   
        base.Activate(ability);
        ability.TargetGameUnit.AttackSpeed += m_AttackSpeedModifier;

        m_Effect = (ParticleSystem)UnityEngine.Object.Instantiate(m_Effect);
        m_Effect.transform.parent = ability.TargetGameUnit.HaloNode;
        m_Effect.transform.localScale = Vector3.one;
        m_Effect.transform.localPosition = Vector3.zero;

        StartCoroutine(CountdownEffectDuration(m_EffectDuration));
	}
	
    private IEnumerator CountdownEffectDuration(float seconds)
    {
        yield return new WaitForSeconds(m_EffectDuration);

        m_Ability.TargetGameUnit.AttackSpeed -= m_AttackSpeedModifier;
        
        UnityEngine.Object.Destroy(m_Effect.gameObject);
    }
}
