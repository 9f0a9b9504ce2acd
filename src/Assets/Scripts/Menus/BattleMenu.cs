using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The screen before a level: the player drags dragons and abilities into the unlocked slots (see
/// SlotDropArea), then goes to battle, which hands the choice to the level controller (FinishedBattleMenu).
/// </summary>
public class BattleMenu : AceMenu
{
    public class BattleData
    {
        public List<Tower.TowerType>        m_SelectedDragonTypes = new List<Tower.TowerType>();
        public List<Ability.AbilityType>    m_SelectedAbilityTypes = new List<Ability.AbilityType>();
    }

    public DragonSlot[]         m_DragonSlots = new DragonSlot[0];      // DragonSlot0, DragonSlot1...
    public AbilitySlot[]        m_AbilitySlots = new AbilitySlot[0];    // AbilitySlot0, AbilitySlot1...
    public DragDropItem[]       m_DragonItems = new DragDropItem[0];    // a ToggleButton with the dragon's DragonSlot under each
    public DragDropItem[]       m_AbilityItems = new DragDropItem[0];   // a ToggleButton with the ability's AbilitySlot under each
    public TutorialDisplayer    m_Tutorial;

    public override void Show()
    {
        base.Show();

        UpdateSlotLocks(m_DragonSlots, EpicDragonsStoreProductStock.Slots.DragonSlot0);
        UpdateSlotLocks(m_AbilitySlots, EpicDragonsStoreProductStock.Slots.AbilitySlot0);

        if (m_Tutorial != null)
        {
            m_Tutorial.LoadTutorialFlags();
            m_Tutorial.DisplayTutorial(TutorialDisplayer.TutorialType.Tutorial_BattleMenu_Overview);
        }
    }

    /// <summary>
    /// Puts the dragons in the free unlocked slots, in order (locked dragons and ones already in a slot are left out).
    /// </summary>
    public void SetSelectedDragons(List<Tower.TowerType> dragonTypes)
    {
        for (int i = 0; i < dragonTypes.Count; i++)
        {
            PlaceItem(m_DragonSlots, m_DragonItems, (int)dragonTypes[i]);
        }
    }

    /// <summary>
    /// Puts the abilities in the free unlocked slots, in order (locked abilities and ones already in a slot are left out).
    /// </summary>
    public void SetSelectedAbilities(List<Ability.AbilityType> abilityTypes)
    {
        for (int i = 0; i < abilityTypes.Count; i++)
        {
            PlaceItem(m_AbilitySlots, m_AbilityItems, (int)abilityTypes[i]);
        }
    }

    /// <summary>
    /// The dragons and abilities in the unlocked slots.
    /// </summary>
    private BattleData GetBattleData()
    {
        BattleData data = new BattleData();

        for (int i = 0; i < m_DragonSlots.Length; i++)
        {
            Tower.TowerType dragonType = (Tower.TowerType)m_DragonSlots[i].GetSlotValue();

            if (IsFilled(m_DragonSlots[i]) && !data.m_SelectedDragonTypes.Contains(dragonType))
            {
                data.m_SelectedDragonTypes.Add(dragonType);
            }
        }

        for (int i = 0; i < m_AbilitySlots.Length; i++)
        {
            Ability.AbilityType abilityType = (Ability.AbilityType)m_AbilitySlots[i].GetSlotValue();

            if (IsFilled(m_AbilitySlots[i]) && !data.m_SelectedAbilityTypes.Contains(abilityType))
            {
                data.m_SelectedAbilityTypes.Add(abilityType);
            }
        }

        return data;
    }

    private void BattleButtonPressed()
    {
        // a slot may have been bought (LockedItemUI_Slot) since the menu was shown
        UpdateSlotLocks(m_DragonSlots, EpicDragonsStoreProductStock.Slots.DragonSlot0);
        UpdateSlotLocks(m_AbilitySlots, EpicDragonsStoreProductStock.Slots.AbilitySlot0);
        BattleData data = GetBattleData();

        Hide();
        m_World.SendMessage("FinishedBattleMenu", data);
    }

    public override void CloseMenu()
    {
        MainMenuPressed();
    }

    private void UpdateSlotLocks(Slot[] slots, EpicDragonsStoreProductStock.Slots firstSlot)
    {
        PersistentData persistentData = PersistentData.Get();

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].m_IsUnlocked = persistentData.IsSlotUnlocked((EpicDragonsStoreProductStock.Slots)((int)firstSlot + i));
            slots[i].SetEnabled(slots[i].m_IsUnlocked);
        }
    }

    private bool IsFilled(Slot slot)
    {
        return slot.m_IsUnlocked && !slot.m_IsEmpty;
    }

    private void PlaceItem(Slot[] slots, DragDropItem[] items, int value)
    {
        DragDropItem item = FindItem(items, value);

        if (item == null)
        {
            return;
        }

        LockedItemUI locked = item.GetComponent<LockedItemUI>();

        if (locked != null && locked.IsLocked())
        {
            return;
        }

        for (int i = 0; i < slots.Length; i++)
        {
            if (IsFilled(slots[i]) && slots[i].GetSlotValue() == value)
            {
                return;
            }
        }

        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].m_IsUnlocked && slots[i].m_IsEmpty)
            {
                SlotDropArea area = slots[i].GetComponent<SlotDropArea>();

                if (area != null)
                {
                    area.SetImage(item.GetComponentInChildren<ToggleButton>());
                }
                else
                {
                    slots[i].SetSlotValue(value);
                    slots[i].m_IsEmpty = false;
                }
                return;
            }
        }
    }

    private DragDropItem FindItem(DragDropItem[] items, int value)
    {
        for (int i = 0; i < items.Length; i++)
        {
            Slot itemSlot = items[i].GetComponentInChildren<Slot>();

            if (itemSlot != null && itemSlot.GetSlotValue() == value)
            {
                return items[i];
            }
        }

        return null;
    }
}
