using System.Collections.Generic;

/// <summary>
/// The products a shopper can buy, by sku. A game fills it in its constructor.
/// </summary>
public class AceStoreProductStock
{
    private Dictionary<string, AceStoreProduct> m_Products = new Dictionary<string, AceStoreProduct>();

    protected void AddProduct( string displayName, string sku, float cost )
    {
        AddProduct( displayName, sku, cost, false );
    }

    protected void AddProduct( string displayName, string sku, float cost, bool requiresRealMoney )
    {
        AddProduct( displayName, sku, cost, requiresRealMoney, 1, true );
    }

    protected void AddProduct( string displayName, string sku, float cost, bool requiresRealMoney, int amountGiven, bool oneTimePurchase )
    {
        m_Products[sku] = new AceStoreProduct( displayName, sku, cost, requiresRealMoney, amountGiven, oneTimePurchase );
    }

    public AceStoreProduct GetProduct( string sku )
    {
        AceStoreProduct product = null;
        m_Products.TryGetValue( sku, out product );
        return product;
    }

    public bool RequiresRealMoney( string sku )
    {
        return GetProduct( sku ).requiresRealMoney;
    }

    public string GetProductName( string sku )
    {
        return GetProduct( sku ).displayName;
    }

    public float GetProductPrice( string sku )
    {
        return GetProduct( sku ).cost;
    }

    public int GetProductPriceAsInt( string sku )
    {
        return (int)GetProduct( sku ).cost;
    }

    public int GetAmountGiven( string sku )
    {
        return GetProduct( sku ).amountGiven;
    }

    public bool IsOneTimePurchase( string sku )
    {
        return GetProduct( sku ).oneTimePurchase;
    }
}
