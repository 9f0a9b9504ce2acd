/*
 * Extends the server-info query with level-creator statistics and fetches a creator's payment.
 * ParseServerInfo wraps the base result in EDUserStats and fills five numeric fields from the
 * response dictionary. GetCreatorPayment starts a coroutine that posts the username as a form
 * field, waits for the response, parses it as JSON and passes the payment and download count to
 * the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ANMiniJSON;

public class EpicDragonsUserStats : AceServerInfo 
{
    public class EDUserStats : AceServerInfo.ServerInfo
    {
        public int NumLevelsCreated = 0;
        public int NumCommunityDownloads = 0;
        public int AverageLevelPrice = 0;
        public float AverageLevelRating = 0.0f;
        public float AverageLevelDifficulty = 0.0f;

        public EDUserStats( AceServerInfo.ServerInfo info )
        {
            // Only Message is copied from the base info; no other field of it carries over.
            Message = info.Message;
        }
    }

    public delegate void CreatorPaymentReceived(int payment, int numDownloads);

    //consts
    private const string GetCreatorPaymentUrl = "http://203.0.113.10/GetCreatorPayment.php";
    
    //public functions
    public EpicDragonsUserStats( )
    {

    }

    //private functions
    protected override AceServerInfo.ServerInfo ParseServerInfo( IDictionary results )
    {
        AceServerInfo.ServerInfo parentServerInfo = base.ParseServerInfo( results );

        EpicDragonsUserStats.EDUserStats serverInfo = new EpicDragonsUserStats.EDUserStats( parentServerInfo );
        // Each value is read through ToString and then parsed, so a missing or non-numeric entry
        // makes this method throw instead of returning partial stats.
        serverInfo.NumLevelsCreated = int.Parse( results[ "level_num_created" ].ToString() );
        serverInfo.NumCommunityDownloads = int.Parse( results[ "level_num_downloads" ].ToString() );
        serverInfo.AverageLevelPrice = int.Parse( results[ "level_avg_price" ].ToString() );
        serverInfo.AverageLevelRating = float.Parse( results[ "level_avg_rating" ].ToString() );
        serverInfo.AverageLevelDifficulty = float.Parse( results[ "level_avg_difficulty" ].ToString() );

        return serverInfo;
    }

    public void GetCreatorPayment(string username, EpicDragonsUserStats.CreatorPaymentReceived cb)
    {
        StartCoroutine(GetCreatorPaymentCoroutine(username, cb));
    }

    private IEnumerator GetCreatorPaymentCoroutine(string username, EpicDragonsUserStats.CreatorPaymentReceived cb)
    {
        WWWForm form = new WWWForm();
        form.AddField("creator", username);
        
        WWW www = new WWW( GetCreatorPaymentUrl, form);
        yield return www;
        
        Debug.Log( www.text );
        
        // The callback runs only when there is no error, the body is non-empty, the JSON is a
        // dictionary and cb is set; otherwise nothing is reported.
        if(string.IsNullOrEmpty( www.error ) && string.IsNullOrEmpty( www.text ) == false)
        {
            IDictionary results = (IDictionary)Json.Deserialize( www.text );
            if(results != null && cb != null)
            {
                int payment;
                // TryParse leaves 0 when a value isn't an integer string, so "12.5" or null gives
                // 0.
                int.TryParse(System.Convert.ToString(results["payment"]), out payment);
                int numDownloads;
                int.TryParse(System.Convert.ToString(results["num_downloads"]), out numDownloads);

                cb(payment, numDownloads);
            }
        }
    }
}
