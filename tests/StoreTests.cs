using System;
using UnityEngine;
using Xunit;

// The store as the scenes hold it: its shopper, the yes/no pop-up it confirms with, the battle menu's lock
// buttons and the crystal menu of each scene.
public class StoreTests
{
    private static EpicDragonsStoreShopper Shopper()
    {
        return UnityEngine.Object.FindObjectOfType<EpicDragonsStoreShopper>();
    }

    private static void SetCrystals(int amount)
    {
        PersistentData data = PersistentData.Get();
        data.WithdrawCrystals((int)data.NumCrystals);
        data.DepositCrystals(amount);
    }

    [Fact]
    public void CrystalPurchaseThroughTheLocksUnlocksWithdrawsAndIsKeptAcrossRuns()
    {
        Player player = TestGame.Start("Main");
        SetCrystals(10500);
        Assert.False(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Sniper));

        // the battle menu's lock buttons: a dragon, then a slot, each asked and congratulated
        player.Do("press BattleMenu/Dragon_Sniper/Lock", Console.Out);
        Assert.Equal("Unlock Sniper Dragon for 10000 crystals?", TestGame.PopUpText());
        player.Do("press YesNoMenu/MainPanel/Yes", Console.Out);
        Assert.True(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Sniper));
        Assert.Equal(500UL, PersistentData.Get().NumCrystals);
        Assert.Equal("Congratulations! You unlocked Sniper Dragon.", TestGame.PopUpText());
        Assert.Null(GameObject.Find("BattleMenu/Dragon_Sniper/Lock"));

        player.Do("press YesNoMenu/MainPanel/Ok", Console.Out);
        player.Do("press BattleMenu/DragonSlot3/Lock", Console.Out);
        player.Do("press YesNoMenu/MainPanel/Yes", Console.Out);
        Assert.True(PersistentData.Get().IsSlotUnlocked(EpicDragonsStoreProductStock.Slots.DragonSlot3));
        Assert.Equal(0UL, PersistentData.Get().NumCrystals);

        // the bought dragon in the bought slot goes to battle
        player.Do("drag BattleMenu/Dragon_Sniper BattleMenu/DragonSlot3", Console.Out);
        player.Do("press BattleMenu/Battle", Console.Out);
        Assert.Contains(Tower.TowerType.Sniper, PersistentData.Get().GetLastSelectedDragons());

        TestGame.Restart("MainMenu");
        Assert.True(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Sniper));
        Assert.True(PersistentData.Get().IsSlotUnlocked(EpicDragonsStoreProductStock.Slots.DragonSlot3));
        Assert.Equal(0UL, PersistentData.Get().NumCrystals);
    }

    [Fact]
    public void TooFewCrystalsLeadToTheCrystalMenu()
    {
        Player player = TestGame.Start("Main");
        SetCrystals(7999);

        player.Do("press BattleMenu/Dragon_Cannon/Lock", Console.Out);
        player.Do("press YesNoMenu OnYesPressed", Console.Out);

        Assert.Equal(AceTranslator.Translate("Error_NoEnoughCrystals"), TestGame.PopUpText());
        Assert.False(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Cannon));
        Assert.Equal(7999UL, PersistentData.Get().NumCrystals);

        player.Do("press YesNoMenu/MainPanel/Yes", Console.Out);
        Assert.NotNull(GameObject.Find("CrystalMenu/Anchor"));
        Assert.Equal("7999", GameObject.Find("CrystalMenu/Anchor/TotalCrystals").GetComponent<AceMenuItemText>().Text);
    }

    [Fact]
    public void RealMoneyPackThroughBillingGivesNothing()
    {
        Player player = TestGame.Start("MainMenu");
        SetCrystals(100);
        player.Do("press MainMenu/Crystals", Console.Out);
        Assert.Contains("\"100\" \"2000\" \"$0.99\"", player.Look());

        player.Do("press CrystalMenu/Anchor/Buy1", Console.Out);

        Assert.Null(GameObject.Find("CrystalMenu/Anchor"));
        Assert.Equal(100UL, PersistentData.Get().NumCrystals);
        Assert.False(Shopper().IsProductPurchased(EpicDragonsStoreProductStock.CrystalPack1));
    }
}
