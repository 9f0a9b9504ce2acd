/// <summary>
/// The player's in-game currency as the store sees it: the crystals kept by PersistentData.
/// </summary>
public class AceInGameCurrencyAccount
{
    public ulong CurrentAmount
    {
        get { return PersistentData.Get().NumCrystals; }
    }

    public void Deposit( int amount )
    {
        PersistentData.Get().DepositCrystals( amount );
    }

    public void Withdraw( int amount )
    {
        PersistentData.Get().WithdrawCrystals( amount );
    }
}
