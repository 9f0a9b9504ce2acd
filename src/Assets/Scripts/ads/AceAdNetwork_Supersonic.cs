/*
 * Starts the Supersonic SDK with rewarded video, then turns each reward the SDK credits into
 * crystals in the saved player data. The other event handlers only log.
 */
using UnityEngine;
using System.Collections.Generic;

public class AceAdNetwork_Supersonic : AceAdNetwork
{
	#region implemented abstract members of AceAdNetwork
	public override void Start ()
	{
		Supersonic.init();
		
		// user ID
		m_UserId = System.Guid.NewGuid().ToString();
		
		Supersonic.initRewardedVideo(m_AppKey, m_UserId);
		
		SupersonicEvents.onISInitSuccessEvent += ISInitSuccess;
		SupersonicEvents.onISInitFailEvent += ISInitFail;
		SupersonicEvents.onRVInitSuccessEvent += RVInitSuccess;		
		SupersonicEvents.onRVInitFailEvent += RVInitFail;		
		SupersonicEvents.onRVNoMoreOffersEvent += RVNoMoreOffers;			
		SupersonicEvents.onRVAdCreditedEvent += RVAdCredited;		
	}

	void ISInitSuccess()
    {
    }

    void RVInitSuccess(Dictionary<string,object> dict)
    {
		Debug.Log("RVInitSuccess");
	}

    void RVInitFail(string description)
    {
		Debug.Log("RVInitFail " + description);
	}
	
    void RVNoMoreOffers()
    {
		Debug.Log("RVNoMoreOffers");
	}
	
    void RVAdCredited(int credits)
    {
		Debug.Log("Rewarded the user with " + credits + " Credits");
		// Credits are deposited one-for-one as crystals and saved straight away; for example, 5
		// credits add 5 crystals.
		PersistentData.Get().DepositCrystals(credits);
    	PersistentData.Get().SavePlayerData();
	}
	
	void ISInitFail(string description)
    {
		Debug.Log("AceAdNetwork_Supersonic ISInitFail: " + description);
    }
	#endregion
}
