using UnityEngine;

/// <summary>
/// The link to the platform store (billing service) for products bought with real money.
/// </summary>
public class AceStore
{
    public delegate void OnProcessProduct( AceStoreProduct product );
    public delegate void OnPurchaseFailed( AceStoreProduct product, string error );
    public delegate void OnStoreInitialized( );

    private AceStoreProductStock m_Products;
    private OnProcessProduct m_PurchaseSucceededCB;
    private OnPurchaseFailed m_PurchaseFailedCB;

    public AceStore( AceStoreProductStock products )
    {
        m_Products = products;
    }

    public void Initialize( string licenseKey, OnStoreInitialized initializedCB )
    {
        BillingService.Connect( licenseKey );

        if( initializedCB != null )
        {
            initializedCB();
        }
    }

    public void Purchase( string sku, OnProcessProduct succeededCB, OnPurchaseFailed failedCB )
    {
        m_PurchaseSucceededCB = succeededCB;
        m_PurchaseFailedCB = failedCB;
        BillingService.Purchase( sku, OnBillingPurchaseFinished );
    }

    public void Consume( string sku )
    {
        BillingService.Consume( sku );
    }

    public bool IsPurchased( string sku )
    {
        return BillingService.IsOwned( sku );
    }

    private void OnBillingPurchaseFinished( string sku, bool paid, string error )
    {
        AceStoreProduct product = m_Products.GetProduct( sku );
        OnProcessProduct succeededCB = m_PurchaseSucceededCB;
        OnPurchaseFailed failedCB = m_PurchaseFailedCB;
        m_PurchaseSucceededCB = null;
        m_PurchaseFailedCB = null;

        if( paid )
        {
            Debug.Log( "Store: purchased " + sku );
            if( succeededCB != null )
            {
                succeededCB( product );
            }
        }
        else
        {
            Debug.Log( "Store: purchase of " + sku + " failed: " + error );
            if( failedCB != null )
            {
                failedCB( product, error );
            }
        }
    }
}
