/*
 * Game-side purchase front end over AceStoreShopper. Each Purchase... method turns an enum into a
 * sku through the product stock and hands it to PurchaseProduct. The OnPrePurchaseVerification
 * override stores the sku and completion callback in fields, then either asks the player to
 * confirm or goes straight to OnPurchaseVerified, which passes those fields on to
 * PurchaseProduct__Internal. OnProcessPurchasedProduct then grants the item, moves currency and
 * saves player data. Level purchases take a separate path, and their price is withdrawn only when
 * LevelDownloader reports a successful download.
 */
using UnityEngine;

public class EpicDragonsStoreShopper : AceStoreShopper 
{
    //private vars
    private int m_LastBoughtLevelPrice = 0;

    //public functions
    public EpicDragonsStoreShopper( )
    {

    }

	//private functions
	private EpicDragonsStoreProductStock Products
    {
        get
        {
            // The cast reads m_AvailableProducts, so this is null until Start has run, and every
            // method that uses Products needs Start to have run first.
            return m_AvailableProducts as EpicDragonsStoreProductStock;
        }
    }

    private void Awake( )
    {
    }
	
    public override void Start( )
    {
        // Assigned before base.Start(), so the base start runs with this game's catalogue already
        // in place.
        m_AvailableProducts = new EpicDragonsStoreProductStock();
        base.Start();        
    }

    public override void StoreInitialized( )
    {
        base.StoreInitialized();  
    }

    public void PurchaseDragon( Tower.TowerType type, AceStore.OnProcessProduct purchaseCompleteCB )
    {
        PurchaseProduct( Products.GetDragonSku(type), purchaseCompleteCB );
    }

    public void PurchaseBoost( Boost.BoostType type )
    {
        PurchaseProduct( Products.GetBoostSku( type ) );
    }

    public void PurchaseBoost(Boost.BoostType type,AceStore.OnProcessProduct purchaseCompleteCB)
    {
        PurchaseProduct( Products.GetBoostSku(type), purchaseCompleteCB);
    }

    public void PurchaseAbility( Ability.AbilityType type, AceStore.OnProcessProduct purchaseCompleteCB )
    {
        PurchaseProduct( Products.GetAbilitySku(type), purchaseCompleteCB );
    }

    public void PurchaseTheme(EpicDragonsStoreProductStock.Themes type, AceStore.OnProcessProduct purchaseCompleteCB)
    {
        PurchaseProduct(Products.GeThemeSku(type), purchaseCompleteCB);
    }

    public void PurchaseLevel(int levelId, string mapUrl, int price)
    {
        // download level, the download success callback will take care of the rest
        LevelDownloader levelDownloader = FindObjectOfType<LevelDownloader>();
        if(levelDownloader != null)
        {
            
            // The balance is checked now, but the withdrawal waits for LevelDownloadSuccess, so a
            // failed download costs nothing. The int price is cast to ulong so it can be compared
            // with CurrentAmount.
            if(m_InGameCurrencyAccount.CurrentAmount >= (ulong)price)
            {
                levelDownloader.RemoveDownloadSuccessCallback(LevelDownloadSuccess);    // once, though a failed download left it added
                levelDownloader.AddDownloadSuccessCallback(LevelDownloadSuccess);
                // Stored because the success callback receives only the file path and not the
                // price.
                m_LastBoughtLevelPrice = price;
                levelDownloader.DownloadLevel(levelId, mapUrl);
            }
            else
            {
                ShowNotEnoughMoneyPopUp();
            }
        }
        else
        {
            Debug.LogError("Can't purchase level. no downloader in scene");
        }
    }

    public void PurchaseCrystals(string crystalPack)
    {
        // The string is passed on unchanged as the sku, so it only matches a registered product if
        // it is one of the CrystalPack constants.
        PurchaseProduct( crystalPack );
    }

    public void PurchaseProp(EpicDragonsStoreProductStock.EditorPropType type, AceStore.OnProcessProduct purchaseCompleteCB)
    {
        PurchaseProduct(Products.GetPropSku(type), purchaseCompleteCB);
    }

    public void PurchaseSlot(EpicDragonsStoreProductStock.Slots type, AceStore.OnProcessProduct purchaseCompleteCB)
    {
        PurchaseProduct(Products.GetSlotSku(type), purchaseCompleteCB);
    }

    public int GetDragonPrice( Tower.TowerType type ) 
    {
        // Returns the price registered in the stock as an int; the Cannon dragon gives 8000.
        return Products.GetProductPriceAsInt( Products.GetDragonSku( type ) );
    }

    public int GetAbilityPrice( Ability.AbilityType type )
    {
        return Products.GetProductPriceAsInt( Products.GetAbilitySku( type ) );
    }

    public bool IsThemePurchased(EpicDragonsStoreProductStock.Themes type)
    {
        return IsProductPurchased( Products.GeThemeSku(type) );
    }

    public bool IsPropPurchased(EpicDragonsStoreProductStock.EditorPropType type)
    {
        return IsProductPurchased( Products.GetPropSku(type) );
    }
    
    public override void OnProcessPurchasedProduct(AceStoreProduct product)
    {
        PersistentData persistentData = PersistentData.Get();
        
        // Real-money products: non-one-time ones are consumed first. The reward is then chosen by
        // category, tested in the order crystal, theme, prop, boost; dragons, abilities and slots
        // get nothing in this branch.
        if(product.requiresRealMoney)
        {
            if(!Products.IsOneTimePurchase(product.SKU))
            {
                ConsumeProduct( product.SKU );
            }
            
            if(Products.IsCrystalSku(product.SKU))
            {
                // The deposit comes from GetAmountGivenFromProduct, not from the product's price.
                m_InGameCurrencyAccount.Deposit( GetAmountGivenFromProduct(product.SKU) );
            }
            else if( Products.IsThemeSku( product.SKU ) )
            {
                persistentData.UnlockTheme( Products.GetTypeFromSku<EpicDragonsStoreProductStock.Themes>(product.SKU) );
            }
            else if( Products.IsPropSku(product.SKU) )
            {
                persistentData.UnlockProp( Products.GetTypeFromSku<EpicDragonsStoreProductStock.EditorPropType>(product.SKU) );
            }
            else if( Products.IsBoostSku( product.SKU ) )
            {
                persistentData.UnlockBoost( Products.GetTypeFromSku<Boost.BoostType>(product.SKU) );
            }

            // The stored callback is called once and then cleared, so it cannot fire a second time
            // for a later product.
            if(m_LastPurchaseCompleteCB != null)
            {
                m_LastPurchaseCompleteCB(product);
                m_LastPurchaseCompleteCB = null;
            }
            
            YesNoMenu menu = FindObjectOfType<YesNoMenu>();
            if(menu != null)
            {
                // Boosts are granted without a congratulation popup, in both branches.
                if(!Products.IsBoostSku( product.SKU ))
                {
                    menu.Display( AceTranslator.Translate("Purchase_Congrats_Bought", new object[] { Products.GetProductName( product.SKU ) } ) );
                }
            }
        }
        else
        {
            // In-game purchases: the item is unlocked by category, then the cost is withdrawn
            // truncated to int, so buying Meteor Strike withdraws 3000. The stored completion
            // callback is not invoked in this branch.
            if( Products.IsDragonSku(product.SKU) )
            {
                persistentData.UnlockDragon( Products.GetTypeFromSku<Tower.TowerType>(product.SKU) );
            }
            else if(Products.IsBoostSku(product.SKU))
            {
                persistentData.UnlockBoost( Products.GetTypeFromSku<Boost.BoostType>(product.SKU) );
            }
            else if(Products.IsAbilitySku(product.SKU))
            {
                persistentData.UnlockAbility( Products.GetTypeFromSku<Ability.AbilityType>(product.SKU) );
            }
            else if(Products.IsSlotSku(product.SKU))
            {
                persistentData.UnlockSlot( Products.GetTypeFromSku<EpicDragonsStoreProductStock.Slots>(product.SKU) );
            }

            m_InGameCurrencyAccount.Withdraw( (int)product.cost );
            
            YesNoMenu menu = FindObjectOfType<YesNoMenu>();
            if(menu != null)
            {
                if( !Products.IsBoostSku(product.SKU) )
                {
                    menu.Display( AceTranslator.Translate( "Purchase_Congrats_Unlock", new object[] { Products.GetProductName( product.SKU ) } ) );
                }
            }
        }

        // The save runs after either branch, so the unlock and the currency change are written
        // together.
        persistentData.SavePlayerData();
    }

    public EpicDragonsStoreProductStock.EditorPropType GetPropTypeFromSku(string sku)
    {
        return Products.GetTypeFromSku<EpicDragonsStoreProductStock.EditorPropType>( sku );
    }

    public EpicDragonsStoreProductStock.Themes GetThemeTypeFromSku(string sku)
    {
        return Products.GetTypeFromSku<EpicDragonsStoreProductStock.Themes>( sku );
    }
    
    protected override void NotEnoughMoney(AceStoreProduct product)
    {
        ShowNotEnoughMoneyPopUp();
    }

    /// <summary>
    /// Boosts bought with in-game currency skip confirmation. Other in-game products show a
    /// confirmation with the name and the price cast to int, and only the yes answer continues
    /// through OnPurchaseVerified. Real-money products continue at once. With no YesNoMenu in the
    /// scene, nothing is stored and the purchase does not continue.
    /// </summary>
    protected override void OnPrePurchaseVerification(string sku, AceStore.OnProcessProduct purchaseCompleteCB)
    {
        YesNoMenu yesNoMenu = FindObjectOfType<YesNoMenu>();
        if(yesNoMenu != null)
        {
            // OnPurchaseVerified reads these fields, possibly much later when the player answers
            // the dialog; a second verification before that overwrites them.
            m_LastVerifiedRealMoneySku = sku;
            m_LastPurchaseCompleteCB = purchaseCompleteCB;

            string message = string.Empty;
            if(!m_AvailableProducts.RequiresRealMoney(sku))
            {
                if(Products.IsBoostSku(sku))
                {
                    OnPurchaseVerified();
                }
                else
                {
                    message = AceTranslator.Translate("Purchase_Confirmation", new object[] { GetProductDisplayName(sku), (int)GetProductPrice(sku) });
                    yesNoMenu.Display(message, OnPurchaseVerified, null );
                }
            }
            else
            {
                OnPurchaseVerified();
            }
        }
    }

    private void OnPurchaseVerified()
    {
        // Must follow OnPrePurchaseVerification, which sets both fields it reads.
        PurchaseProduct__Internal( m_LastVerifiedRealMoneySku, m_LastPurchaseCompleteCB );
    }

    private void ShowNotEnoughMoneyPopUp()
    {
        YesNoMenu yesNoMenu = FindObjectOfType<YesNoMenu>();
        
        if(yesNoMenu != null)
        {
            string message = AceTranslator.Translate("Error_NoEnoughCrystals");
            // Answering yes opens the crystal menu; the no action is null.
            yesNoMenu.Display(message, ShowCrystalMenu, null);
        }
        else
        {
            Debug.LogError("You need a yes no menu in the scene");
        }
    }

    private void ShowCrystalMenu()
    {
        CrystalMenu crystalMenu = FindObjectOfType<CrystalMenu>();
        
        if(crystalMenu != null)
        {
            crystalMenu.Show();
        }
    }

    private void LevelDownloadSuccess(string filepath)
    {
        LevelDownloader downloader = FindObjectOfType<LevelDownloader>();
        // Unregisters itself first, so a later download started elsewhere does not withdraw the
        // price again.
        downloader.RemoveDownloadSuccessCallback(LevelDownloadSuccess);

        // reward the user for supporting the community
        EpicDragonsPlayServiceGame epicDragonsPlayServiceGame = FindObjectOfType<EpicDragonsPlayServiceGame>();
        if(epicDragonsPlayServiceGame != null)
        {
            epicDragonsPlayServiceGame.ReportAchievement("achievement_community_supporter");
        }
                
        PersistentData persistentData = PersistentData.Get();
        
        // Withdraws the price saved by PurchaseLevel; a level bought for 30 is charged 30 only at
        // this point, after the download succeeded.
        m_InGameCurrencyAccount.Withdraw( m_LastBoughtLevelPrice );

        // set the map to be played
        persistentData.SetLevelToLoadPath(filepath,false, true); // it's by default a user map

        persistentData.SavePlayerData();
    }

	protected override string GetKey0( )
	{
		return "YOUR_LICENSE_KEY_PART_0";	
	}
	
	protected override string GetKey1( )
	{
		return "YOUR_LICENSE_KEY_PART_1";	
	}
	
	protected override string GetKey2( )
	{
		return "YOUR_LICENSE_KEY_PART_2";	
	}
	
	protected override string GetKey3( )
	{
		return "YOUR_LICENSE_KEY_PART_3";	
	}
}
