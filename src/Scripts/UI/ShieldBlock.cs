using UnityEngine;

public class ShieldBlock : MonoBehaviour
{
    public ParticleSystem   m_BlockEffect;
    public Transform        m_EmitPosition;

    void Start()
    {

    }

    /// <summary>
    /// Replays the attached effect where it already sits.
    /// </summary>
    public void Block()
    {
        // emit the effect attached to the creep
        m_BlockEffect.Play();
    }
}
