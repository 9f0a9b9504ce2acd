/*
 * Circular build menu with tower buttons plus a cancel button. SetTowerTypes puts one chosen tower
 * type on each leading button, stores the type in the button's m_IntData and collects the buttons
 * in m_CircleButtons with Cancel last. The remaining slots go through SetPermanetlyDisabled. Press
 * handlers read the stored type and send OnCreateTower to m_World, while cancelling sends
 * OnCancelTowerBuilding. Cancel is always the last entry of m_CircleButtons, so loops that stop at
 * Count - 1 touch only tower buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateTowerMenu : CircleMenu
{
    /// <summary>
    /// The enum order matches m_Buttons: indices 0-5 are tower buttons and 6 is Cancel.
    /// </summary>
    private enum Buttons
    {
        Dragon_1,
        Dragon_2,
        Dragon_3,
        Dragon_4,
        Dragon_5,
        Dragon_6,
        Cancel,
        NUM_BUTTONS
    }
    
    /// <summary>
    /// Indexed by the integer value of Tower.TowerType, so the entry order must follow that enum.
    /// </summary>
    private static readonly string[] TowerImages = new string[9]
    {
        "icon_dragon_fire",
        "icon_dragon_ice",
        "icon_dragon_flame",
        "icon_dragon_lightning",
        "icon_dragon_gold",
        "icon_dragon_black",
        "icon_dragon_beam",
        "icon_dragon_aura",
        "icon_dragon_sniper"
    };

    private MenuItemButton CancelButton { get { return m_Buttons[(int)Buttons.Cancel]; } }

    /// <summary>
    /// Sent with OnCancelTowerBuilding: true after the cancel button, false after a tower was
    /// chosen.
    /// </summary>
    private bool m_bFreeTowerCell = false;
    /// <summary>
    /// One flag per tower button slot. SetPermanetlyDisabled rejects slots outside this range.
    /// </summary>
    private bool[] m_bPermanetlyDisabled = new bool[6];
    private bool m_bChargeForTowers = true;
    
    public bool ChargeForTowers
    {
        get { return m_bChargeForTowers; }
        set { m_bChargeForTowers = value; }
    }
    
    public void SetPermanetlyDisabled(int slot)
    {
        if (slot < 0 || slot >= m_bPermanetlyDisabled.Length)
        {
            Debug.Log("SetPermanetlyDisabled failed with slot: " + slot);
            return;
        }
        
        // is the button unlocked?
        if (PlayerPrefs.GetInt(slot.ToString(), 0) == 0)
        {
            // Reached only when the PlayerPrefs key named after the slot number is missing or 0. A
            // non-zero value leaves the button untouched.
            m_bPermanetlyDisabled[slot] = true;        
            TowerButton(slot).SetEnabled(false);
            TowerButton(slot).Hide();
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        for (int i = 0; i < 5; i++)
        {
            m_StartingWidthHeight = new Vector2(1.0f,1.0f);
        }
    }    
    
    public void SetTowerTypes(List<Tower.TowerType> selectedTowerTypes)
    {
        // Rebuilt on every call, so a second call replaces the previous set.
        m_CircleButtons.Clear();
        
        for (int i = 0; i < selectedTowerTypes.Count; i++)
        {            
            int towerType = (int)selectedTowerTypes[i];
            
            // Example with two types: buttons 0 and 1 each get their sprite, stored type and price
            // label, then Cancel is appended. The slots from 2 up to the entry before the last one
            // in m_Buttons go to SetPermanetlyDisabled.
            TowerButton(i).SetSpriteImage(TowerImages[towerType]);
            TowerButton(i).m_IntData = towerType;
            TowerButton(i).ButtonText = GameDefines.GetTowerPrice(selectedTowerTypes[i]).ToString();
            m_CircleButtons.Add(TowerButton(i));
        }

        m_CircleButtons.Add(CancelButton);
        
        for (int i = selectedTowerTypes.Count; i < m_Buttons.Length-1; i++)
        {
            SetPermanetlyDisabled(i);
        }
    }

    public void EnableTowerType(Tower.TowerType type, bool enable)
    {
        // Matches on the stored tower type, not the slot, and skips the trailing Cancel entry.
        for (int i = 0; i < m_CircleButtons.Count - 1; i++)
        {
            if (TowerButton(i).m_IntData == (int)type)
            {
                TowerButton(i).SetEnabled(enable);
            }
        }
    }
    
    public override void Init(AceSpriteManager spriteManager)
    {        
        Hide();
    }
        
    public override void Update()
    {
        base.Update();
    }

    protected void CreateTowerButtonPressed(int slot)
    {
        // The value sent is the tower type that the press handlers read from the button's
        // m_IntData.
        m_World.SendMessage("OnCreateTower", slot);
    }
    
    public override void CloseMenu()
    {
        Hide();
        m_World.SendMessage("OnCancelTowerBuilding", m_bFreeTowerCell);
    }

    public override void Hide()
    {        
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Every button, Cancel included, loses its effects and is hidden.
            m_Buttons[i].RemoveAllEffects();
            m_Buttons[i].Hide();
        }
    }

    public override void Show()
    {        
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].Show();
        }
    } 
    
    public void CheckTowerPrices(int ownedMoney)
    {
        // A tower button is enabled only when its price is at most ownedMoney. For example, price
        // 150 with 100 owned disables it. Any earlier EnableTowerType state is overwritten.
        for (int i = 0; i < m_CircleButtons.Count - 1; i++)
        {
            TowerButton(i).SetEnabled(
                (GameDefines.GetTowerPrice((Tower.TowerType)TowerButton(i).m_IntData) <= ownedMoney));
        }
    }
    
    private MenuItemButton TowerButton(int index)
    {
        return m_Buttons[index];
    }
    
    private void CancelTowerBuildingPressed()
    {
        // Set before CloseMenu, so the cancel message reports true.
        m_bFreeTowerCell = true;        
        CloseMenu();
    }

    private void PressedDragon00()
    {
        DragonButtonPressed(TowerButton(0).m_IntData);
    }

    private void PressedDragon01()
    {
        DragonButtonPressed(TowerButton(1).m_IntData);
    }

    private void PressedDragon02()
    {
        DragonButtonPressed(TowerButton(2).m_IntData);
    }

    private void PressedDragon03()
    {
        DragonButtonPressed(TowerButton(3).m_IntData);
    }

    private void PressedDragon04()
    {
        DragonButtonPressed(TowerButton(4).m_IntData);
    }

    private void PressedDragon05()
    {
        DragonButtonPressed(TowerButton(5).m_IntData);
    }

    private void DragonButtonPressed(int slot)
    {
        // Calls Hide rather than CloseMenu, so choosing a tower doesn't also send the cancel
        // message.
        m_bFreeTowerCell = false;
        CreateTowerButtonPressed(slot);
        Hide();
    }    
}
