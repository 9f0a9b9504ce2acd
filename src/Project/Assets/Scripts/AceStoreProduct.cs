/// <summary>
/// One thing the store sells: paid for with real money through the platform store,
/// or with the in-game currency (crystals).
/// </summary>
public class AceStoreProduct
{
    public string displayName;
    public string SKU;
    public float cost;
    public bool requiresRealMoney;
    public int amountGiven;
    public bool oneTimePurchase;

    public AceStoreProduct( string displayName, string sku, float cost, bool requiresRealMoney, int amountGiven, bool oneTimePurchase )
    {
        this.displayName = displayName;
        this.SKU = sku;
        this.cost = cost;
        this.requiresRealMoney = requiresRealMoney;
        this.amountGiven = amountGiven;
        this.oneTimePurchase = oneTimePurchase;
    }
}
