/*
 * Offers boosts during play. Each boost button asks m_World to AttemptToBuyBoost with its
 * BoostType. SetBoostButtonEnabled hides or shows the matching button.
 */
using UnityEngine;

public class InGameBoostMenu : AceMenu
{
    private enum Buttons
    {
        BoostLives = 0,
        BoostStartingGold = 1
    }

    private MenuItemButton BoostLivesButton
    {
        get { return m_Buttons[ (int)Buttons.BoostLives ]; }
    }

    private MenuItemButton BoostStartingGoldButton
    {
        get { return m_Buttons[ (int)Buttons.BoostStartingGold ]; }
    }


    private void OnBoostLives()
    {
        m_World.SendMessage( "AttemptToBuyBoost" , Boost.BoostType.Lives );
    }

    private void OnBoostStartingGold()
    {
        m_World.SendMessage( "AttemptToBuyBoost" , Boost.BoostType.StartingGold );
    }

    public void SetBoostButtonEnabled( Boost.BoostType type , bool enabled )
    {
        // Boost types other than Lives and StartingGold are ignored.
        switch( type )
        {
            case Boost.BoostType.Lives:
                BoostLivesButton.Hide( !enabled );
                break;

            case Boost.BoostType.StartingGold:
                BoostStartingGoldButton.Hide( !enabled );
                break;
        }
    }


    public override void CloseMenu()
    {
        // The base close runs first, then m_World is told with FinishedBoostMenu.
        base.CloseMenu();
        
        m_World.SendMessage( "FinishedBoostMenu" );
    }
}
