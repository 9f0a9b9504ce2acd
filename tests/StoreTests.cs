using System;
using UnityEngine;
using Xunit;

// The store as the main menu scene holds it: its shopper, the yes/no pop-up it confirms with and the
// crystal menu.
public class StoreTests
{
    private static EpicDragonsStoreShopper Shopper()
    {
        return UnityEngine.Object.FindObjectOfType<EpicDragonsStoreShopper>();
    }

    private static string PopUpText()
    {
        return UnityEngine.Object.FindObjectOfType<YesNoMenu>().m_TextItems[0].Text;
    }

    private static void SetCrystals(int amount)
    {
        PersistentData data = PersistentData.Get();
        data.WithdrawCrystals((int)data.NumCrystals);
        data.DepositCrystals(amount);
    }

    [Fact]
    public void CrystalPurchaseUnlocksWithdrawsAndIsKeptAcrossRuns()
    {
        Player player = TestGame.Start("MainMenu");
        SetCrystals(10500);
        Assert.False(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Sniper));

        AceStoreProduct bought = null;
        Shopper().PurchaseDragon(Tower.TowerType.Sniper, delegate(AceStoreProduct product) { bought = product; });
        Assert.Equal("Unlock Sniper Dragon for 10000 crystals?", PopUpText());
        player.Do("press YesNoMenu/MainPanel/Yes", Console.Out);

        Assert.True(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Sniper));
        Assert.Equal(500UL, PersistentData.Get().NumCrystals);
        Assert.Equal("Sniper_dragon", bought.SKU);
        Assert.Equal("Congratulations! You unlocked Sniper Dragon.", PopUpText());

        MainMenuTests.Restart();
        Assert.True(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Sniper));
        Assert.Equal(500UL, PersistentData.Get().NumCrystals);
    }

    [Fact]
    public void TooFewCrystalsLeadToTheCrystalMenu()
    {
        Player player = TestGame.Start("MainMenu");
        SetCrystals(7999);

        AceStoreProduct bought = null;
        Shopper().PurchaseDragon(Tower.TowerType.Cannon, delegate(AceStoreProduct product) { bought = product; });
        player.Do("press YesNoMenu OnYesPressed", Console.Out);

        Assert.Equal(AceTranslator.Translate("Error_NoEnoughCrystals"), PopUpText());
        Assert.False(PersistentData.Get().IsDragonUnlocked(Tower.TowerType.Cannon));
        Assert.Equal(7999UL, PersistentData.Get().NumCrystals);
        Assert.Null(bought);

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
