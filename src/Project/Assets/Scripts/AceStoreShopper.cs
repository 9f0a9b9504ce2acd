using UnityEngine;

/// <summary>
/// Buys products from the stock: real-money products through the platform store (AceStore),
/// the others with the player's in-game currency.
/// </summary>
public abstract class AceStoreShopper : MonoBehaviour
{
    protected AceStoreProductStock m_AvailableProducts;
    protected AceInGameCurrencyAccount m_InGameCurrencyAccount = new AceInGameCurrencyAccount();
    protected AceStore.OnProcessProduct m_LastPurchaseCompleteCB;
    protected string m_LastVerifiedRealMoneySku = string.Empty;

    private AceStore m_Store;

    public virtual void Start( )
    {
        m_Store = new AceStore( m_AvailableProducts );
        m_Store.Initialize( GetKey0() + GetKey1() + GetKey2() + GetKey3(), StoreInitialized );
    }

    public virtual void StoreInitialized( )
    {
        Debug.Log( "Store initialized" );
    }

    public void PurchaseProduct( string sku )
    {
        PurchaseProduct( sku, null );
    }

    public void PurchaseProduct( string sku, AceStore.OnProcessProduct purchaseCompleteCB )
    {
        OnPrePurchaseVerification( sku, purchaseCompleteCB );
    }

    public bool IsProductPurchased( string sku )
    {
        return m_Store.IsPurchased( sku );
    }

    public float GetProductPrice( string sku )
    {
        return m_AvailableProducts.GetProductPrice( sku );
    }

    public string GetProductDisplayName( string sku )
    {
        return m_AvailableProducts.GetProductName( sku );
    }

    public int GetAmountGivenFromProduct( string sku )
    {
        return m_AvailableProducts.GetAmountGiven( sku );
    }

    /// <summary>
    /// Gives the player what the product holds; called once it has been paid for.
    /// </summary>
    public abstract void OnProcessPurchasedProduct( AceStoreProduct product );

    protected void PurchaseProduct__Internal( string sku, AceStore.OnProcessProduct purchaseCompleteCB )
    {
        AceStoreProduct product = m_AvailableProducts.GetProduct( sku );

        if( product.requiresRealMoney )
        {
            m_LastPurchaseCompleteCB = purchaseCompleteCB;
            m_Store.Purchase( sku, OnProcessPurchasedProduct, OnPurchaseFailed );
        }
        else if( m_InGameCurrencyAccount.CurrentAmount >= (ulong)product.cost )
        {
            OnProcessPurchasedProduct( product );

            if( purchaseCompleteCB != null )
            {
                purchaseCompleteCB( product );
            }
        }
        else
        {
            NotEnoughMoney( product );
        }
    }

    protected void ConsumeProduct( string sku )
    {
        m_Store.Consume( sku );
    }

    protected virtual void OnPrePurchaseVerification( string sku, AceStore.OnProcessProduct purchaseCompleteCB )
    {
        PurchaseProduct__Internal( sku, purchaseCompleteCB );
    }

    protected virtual void NotEnoughMoney( AceStoreProduct product )
    {
        Debug.Log( "Not enough money to buy " + product.SKU );
    }

    protected virtual void OnPurchaseFailed( AceStoreProduct product, string error )
    {
        m_LastPurchaseCompleteCB = null;
        Debug.LogWarning( "Purchase of " + product.SKU + " failed: " + error );
    }

    // the pieces of the platform store's licence key
    protected abstract string GetKey0( );
    protected abstract string GetKey1( );
    protected abstract string GetKey2( );
    protected abstract string GetKey3( );
}
