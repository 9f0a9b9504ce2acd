/*
 * Component that holds one tower type value on its object.
 */
using UnityEngine;

public class DragonType : MonoBehaviour
{
    public Tower.TowerType m_DragonType;
}
