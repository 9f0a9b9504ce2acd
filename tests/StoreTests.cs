using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
    private static EpicDragonsStoreShopper s_Shopper;
    private static GameObject s_PopUp;
    private static AceMenuItemText s_PopUpText;

    // A shopper as the scenes hold it, with the yes/no pop-up it asks for confirmation with.
    private static EpicDragonsStoreShopper Shopper()
    {
        if (s_Shopper == null)
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "epic-dragons-store-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);

            s_PopUp = new GameObject("YesNoMenu");
            YesNoMenu menu = s_PopUp.AddComponent<YesNoMenu>();
            menu.m_MainPanel = new GameObject("Panel").AddComponent<UIPanel>();
            s_PopUpText = new GameObject("Text").AddComponent<AceMenuItemText>();
            s_PopUpText.m_Label = s_PopUpText.gameObject.AddComponent<UILabel>();
            menu.m_TextItems = new AceMenuItemText[] { s_PopUpText };
            menu.m_Buttons = new MenuItemButton[] { Button("Yes"), Button("No"), Button("Ok") };

            s_Shopper = new GameObject("Shopper").AddComponent<EpicDragonsStoreShopper>();
            s_Shopper.Start();
        }
        return s_Shopper;
    }

    private static MenuItemButton Button(string name)
    {
        MenuItemButton button = new GameObject(name).AddComponent<MenuItemButton>();
        button.m_Label = button.gameObject.AddComponent<UILabel>();
        return button;
    }

    private static void SetCrystals(int amount)
    {
        PersistentData data = PersistentData.Get();
        data.WithdrawCrystals((int)data.NumCrystals);
        data.DepositCrystals(amount);
    }

    [Fact]
    public void CrystalPurchaseUnlocksAndWithdraws()
    {
        EpicDragonsStoreShopper shopper = Shopper();
        PersistentData data = PersistentData.Get();
        SetCrystals(10500);
        Assert.False(data.IsDragonUnlocked(Tower.TowerType.Sniper));

        AceStoreProduct bought = null;
        shopper.PurchaseDragon(Tower.TowerType.Sniper, delegate(AceStoreProduct product) { bought = product; });
        s_PopUp.SendMessage("OnYesPressed");

        Assert.True(data.IsDragonUnlocked(Tower.TowerType.Sniper));
        Assert.Equal(500UL, data.NumCrystals);
        Assert.Equal("Sniper_dragon", bought.SKU);
    }

    [Fact]
    public void TooFewCrystalsGivesNotEnoughMoney()
    {
        EpicDragonsStoreShopper shopper = Shopper();
        PersistentData data = PersistentData.Get();
        SetCrystals(7999);

        AceStoreProduct bought = null;
        shopper.PurchaseDragon(Tower.TowerType.Cannon, delegate(AceStoreProduct product) { bought = product; });
        s_PopUp.SendMessage("OnYesPressed");

        Assert.Equal(AceTranslator.Translate("Error_NoEnoughCrystals"), s_PopUpText.Text);
        Assert.False(data.IsDragonUnlocked(Tower.TowerType.Cannon));
        Assert.Equal(7999UL, data.NumCrystals);
        Assert.Null(bought);
    }

    [Fact]
    public void RealMoneyPackThroughBillingGivesNothing()
    {
        EpicDragonsStoreShopper shopper = Shopper();
        SetCrystals(100);

        shopper.PurchaseCrystals(EpicDragonsStoreProductStock.CrystalPack1);

        Assert.Equal(100UL, PersistentData.Get().NumCrystals);
        Assert.False(shopper.IsProductPurchased(EpicDragonsStoreProductStock.CrystalPack1));
    }
}
