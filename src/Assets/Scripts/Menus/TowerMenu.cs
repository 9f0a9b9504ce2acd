/*
 * A circular menu for a selected tower with upgrade, sell and cancel buttons. SelectTower stores
 * the tower and rechecks upgrading against the player's coins; at maximum level the upgrade button
 * is dropped from m_CircleButtons, which Show and Hide iterate, so it is neither shown nor hidden
 * there. Upgrade and sell close the menu, which hides the buttons and sends ClearSelection, then
 * pass the tower to m_World.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerMenu : CircleMenu
{
	private enum TowerButtons
	{		
		Upgrade,
		Sell,
		Cancel,
        /// <summary>
        /// NUM_BUTTONS counts the entries above it.
        /// </summary>
        NUM_BUTTONS
	}

	Tower			m_Tower;

    bool m_bChargeForUpgrades = true;

    public bool ChargeForUpgrades { get { return m_bChargeForUpgrades; } set { m_bChargeForUpgrades = value; } }

	MenuItemButton UpgradeButton { get { return m_Buttons[(int)TowerButtons.Upgrade]; } }

	protected override void Awake() {
		base.Awake();
		m_StartingWidthHeight = new Vector2(1.0f, 1.0f);

        // The circle starts with every button; CheckEnableUpgrading then removes Upgrade or puts
        // it back.
        m_CircleButtons.AddRange(m_Buttons);
	}

	public override void Update() {
		base.Update();

    }

    public void SelectTower(Tower tower, int playerCoins) {
		m_Tower = tower;

        CheckEnableUpgrading(playerCoins);
	}

	public override void Hide() {
        for (int i = 0; i < m_CircleButtons.Count; i++)
        {
            m_CircleButtons[i].RemoveAllEffects();
            m_CircleButtons[i].Hide();
        }
	}

	public override void Show() {
        for (int i = 0; i < m_CircleButtons.Count; i++)
        {
            m_CircleButtons[i].Show();
        }
	}

    public void EnableSelling(bool enable)
    {
        m_Buttons[(int)TowerButtons.Sell].SetEnabled(enable);
    }
    
    public void CheckEnableUpgrading(int playerCoins)
    {
        if (m_Tower != null)
        {
            if (m_Tower.Level == Tower.MaxLevel)
            {
                m_CircleButtons.Remove(UpgradeButton);
            }
            else
            {
                if (!m_CircleButtons.Contains(UpgradeButton))
                {
                    // Put back at the front so it keeps its first place among the circle buttons.
                    m_CircleButtons.Insert(0, UpgradeButton);
                }


                int upgradePrice = GameDefines.GetTowerUpgradePrice(m_Tower.m_Type);
                
                UpgradeButton.ButtonText = upgradePrice.ToString();

                // For example, a price of 150 with 120 coins shows "150" but disables the button.
                EnableUpgrading(playerCoins >= upgradePrice);
            }
        }
        else
        {
            // With no tower selected, upgrading is disabled.
            EnableUpgrading(false);
        }
    }

    
    public void EnableUpgrading(bool enable)
    {
        m_Buttons[(int)TowerButtons.Upgrade].SetEnabled(enable);
    }
    

	void OnUpgradeTower() {
        Debug.Log("OnUpgradeTower");
		CloseMenu();
		m_World.SendMessage("OnUpgradeTower", m_Tower);
	}

	void OnSellTower() {	
		Debug.Log ("OnSellTower!!!");
		CloseMenu();
		m_World.SendMessage("OnSellTower", m_Tower);

        // Clearing the tower after selling disables upgrading until another tower is selected.
        SelectTower(null, 0);
	}

	public override void CloseMenu() {
		Hide();
		m_World.SendMessage("ClearSelection");
	}
}
