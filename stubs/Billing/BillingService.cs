// Stand-in for the platform billing service (the app store's in-app purchases behind AceStore).
// No payment can be made here: every purchase answers unpaid (cancelled), so nothing is given.
// Only a test's own call may set AnswerPaid; no program code sets it. A product bought and not
// consumed stays owned, as the platform keeps it.
using System.Collections.Generic;

public static class BillingService
{
    public delegate void PurchaseFinished( string sku, bool paid, string error );

    // Set by a test only.
    public static bool AnswerPaid = false;

    private static string s_LicenseKey = null;
    private static List<string> s_OwnedSkus = new List<string>();

    public static bool IsConnected
    {
        get { return s_LicenseKey != null; }
    }

    public static void Connect( string licenseKey )
    {
        s_LicenseKey = licenseKey;
    }

    public static void Purchase( string sku, PurchaseFinished finishedCB )
    {
        if( !IsConnected )
        {
            finishedCB( sku, false, "Billing service not connected" );
        }
        else if( !AnswerPaid )
        {
            finishedCB( sku, false, "Purchase cancelled: not paid" );
        }
        else
        {
            if( !s_OwnedSkus.Contains( sku ) )
            {
                s_OwnedSkus.Add( sku );
            }
            finishedCB( sku, true, string.Empty );
        }
    }

    public static void Consume( string sku )
    {
        s_OwnedSkus.Remove( sku );
    }

    public static bool IsOwned( string sku )
    {
        return s_OwnedSkus.Contains( sku );
    }
}
