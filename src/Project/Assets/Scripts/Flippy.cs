/*
 * Moves a tutorial helper with the AceMover_Lerp on the same object. Start sends it to m_TargetPos
 * and tells the TutorialController when it arrives; FlyAway sends it to m_FlyAwayPos and then
 * deactivates it.
 */
using UnityEngine;

public class Flippy : MonoBehaviour 
{
    //public vars
    public GameObject m_TargetPos;
    public GameObject m_FlyAwayPos;

    public float m_MoveTime = 3.0f;

    public TutorialController m_TutorialController;

    //private vars
    private AceMover_Lerp m_Mover;

    //private functions
    void Start() 
    {
        m_Mover = GetComponent<AceMover_Lerp>();
        m_Mover.Move( m_TargetPos, m_MoveTime, OnFlippyReachedPosition );
    }
	
    void OnFlippyReachedPosition( )
    {
        m_TutorialController.FlippyInPosition();
    }

    public void FlyAway()
    {
        m_Mover.Move( m_FlyAwayPos, m_MoveTime, OnFlippyFlewAway );
    }

    void OnFlippyFlewAway()
    {
        gameObject.SetActive( false );
    }
}
