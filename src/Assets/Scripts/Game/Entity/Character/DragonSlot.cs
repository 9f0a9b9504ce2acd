/*
 * A slot whose integer value is a tower type, cast both ways as its enum number.
 */
using UnityEngine;

public class DragonSlot : Slot
{
    public Tower.TowerType m_DragonType;

    public override void SetSlotValue(int val)
    {
        m_DragonType = (Tower.TowerType)val;
    }

    public override int GetSlotValue()
    {
        return (int)m_DragonType;
    }
}
