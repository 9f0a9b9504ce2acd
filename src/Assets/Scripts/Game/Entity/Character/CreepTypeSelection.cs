/*
 * Component that holds one creep type value on its object.
 */
using UnityEngine;

public class CreepTypeSelection : MonoBehaviour
{
    public Creep.CreepType m_CreepType;
}
