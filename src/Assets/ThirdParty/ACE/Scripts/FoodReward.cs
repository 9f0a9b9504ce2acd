/*
 * Animates a food reward sprite from a spawn point to a target point on screen, then reports the
 * reward amount. ShowReward must be called first: it sets the sprite up and starts a curve and a
 * scale effect. Each later stage starts from the completion callback of the effect before it. The
 * scale effect queues a delayed move to m_TargetScreenPosition. The move starts a fade and reports
 * m_RewardAmount through m_RewardAcquiredCB. The end of the fade destroys the whole game object.
 */
using UnityEngine;


[RequireComponent( typeof( AceMenuItemSprite ) ) ]
public class FoodReward : MonoBehaviour
{
    private AceMenuItemSprite m_RewardImage;
    private int m_RewardAmount = 0;

    public float m_CurveCompletionTime = 0.75f;
    public float m_CurveHeight = 50f;
    public Vector2 m_CurveOffset = new Vector2( 70f , 0f );
    public float m_DelayTimeAfterCurve = 1.5f;
    public float m_GrowSize = 2f;
    public float m_MovementTime = 0.6f;

    private Vector2 m_OriginalRewardSize;
    private Vector2 m_TargetScreenPosition;

    public delegate void RewardAcquired( int rewardAmount );
    /// <summary>
    /// Callbacks are added with +=, so calling ShowReward again on the same instance adds a second
    /// listener, and both get the amount.
    /// </summary>
    RewardAcquired m_RewardAcquiredCB;

    private void Init()
    {
        m_RewardImage = GetComponent<AceMenuItemSprite>();
        
        if( m_RewardImage == null )
        {
            Debug.LogError( "m_RewardImage is null" );
        }
        
        // The size is read before ShowReward halves it, so the sprite starts at half of its
        // authored size.
        m_OriginalRewardSize.x = m_RewardImage.Width;
        m_OriginalRewardSize.y = m_RewardImage.Height;
    }
    
    public void ShowReward( Vector2 startingScreenPosition , Vector2 targetScreenPosition , int rewardAmount , RewardAcquired cb )
    {
        Init();

        transform.position = startingScreenPosition;
        m_TargetScreenPosition = targetScreenPosition;
        m_RewardAmount = rewardAmount;
        m_RewardAcquiredCB += cb;

        m_RewardImage.SetPosition( startingScreenPosition );
        m_RewardImage.Show();
        // For example, a 64 x 64 sprite starts at 32 x 32 before the scale effect grows it.
        m_RewardImage.SetWidthHeight( m_OriginalRewardSize.x * 0.5f , m_OriginalRewardSize.y * 0.5f );

        // offset the starting screen position to the right so that it will curve the way we want
        startingScreenPosition.x += m_CurveOffset.x;
        
        Debug.Log( "curve position: " + startingScreenPosition );
        
        // Only the x part of m_CurveOffset is applied, and only to the position handed to the
        // curve. With the default of 70, a start of (100, 200) gives (170, 200).
        m_RewardImage.AddEffect( new MenuItemEffect_Curve( m_RewardImage , m_CurveCompletionTime , 
                                                           startingScreenPosition , 
                                                           m_CurveHeight , false , null ) );
        
        // The curve and the scale share one duration. Only the scale effect has a completion
        // callback, so it is the one that starts the move.
        m_RewardImage.AddEffect( new MenuItemEffect_Scale( m_RewardImage , m_CurveCompletionTime , 
                                                           m_GrowSize , RewardCurveFinishedCB ) );
    }
    
    // this will allow it complete the curve before bouncing away
    private void RewardCurveFinishedCB( AceMenuItem effectItem , AceMenuItemEffect effect )
    {
        MenuItemEffect_Move move_effect = new MenuItemEffect_Move( m_RewardImage , m_MovementTime , 
                                                                   new Vector3( m_TargetScreenPosition.x , m_TargetScreenPosition.y , 0f ) ,
                                                                   false , RewardMoveFinishedCB );
        // With the defaults, the sprite holds still for 1.5 seconds and then travels for 0.6
        // seconds.
        move_effect.SetDelayTime( m_DelayTimeAfterCurve );
        
        m_RewardImage.AddEffect( move_effect );
    }
    
    private void RewardMoveFinishedCB( AceMenuItem effectItem , AceMenuItemEffect effect )
    {
        // The fade reuses the curve duration. The amount is reported when the sprite arrives,
        // while the fade is still running.
        m_RewardImage.AddEffect( new MenuItemEffect_Alpha( m_RewardImage , m_CurveCompletionTime , RewardAlphaFinishedCB , 0f ) );
        m_RewardAcquiredCB( m_RewardAmount );
    }
    
    private void RewardAlphaFinishedCB( AceMenuItem effectItem , AceMenuItemEffect effect )
    {
        // This destroys the reward object itself, ending its life once the fade has finished.
        Destroy( gameObject );
    }
}
