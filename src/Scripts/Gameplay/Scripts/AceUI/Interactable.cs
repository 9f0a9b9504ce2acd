using UnityEngine;

public class Interactable : MonoBehaviour
{
	public enum InteractableType
	{
		Star,
		Switch,
		Portal
	}

	protected Animator m_Animator = null;
	
	public string m_InteractedWithAnimName = "Taken";
	public string m_InteractedWithReceiverFunction = "OnInteractedWith";
	
	public InteractableType m_Type = InteractableType.Star;
	
	
	// The layermask of things that are allowed to
	// interact with this collectible
	public LayerMask m_AllowedColliders;

	// Whether this collectible will destroy itself
	// after a successful collection
	public bool m_DestroyAfterInteraction = true;
	public bool m_SetGridCellBuildableAfterInteraction = true;
	
	// The object that will be messaged of a collection
	public GameObject m_InteractedWithReceiver = null;

	private CollectibleCache m_CollectibleCache = null;
	private AceGrid m_Grid = null;

	public InteractableType Type
	{
		get { return m_Type; }
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		m_CollectibleCache = FindObjectOfType (typeof (CollectibleCache)) as CollectibleCache;
		m_Animator = GetComponentInChildren<Animator>();
		m_Grid =  FindObjectOfType (typeof(AceGrid)) as AceGrid;
	}
	
	bool m_InteractedWith = false;

	protected virtual void OnTriggerStay (Collider other)
	{
		// If it's not a player that is hitting us, we do not care
		if ((1 << other.gameObject.layer & m_AllowedColliders.value) == 0 || m_InteractedWith)
			return;
		
		// Overlapping is not enough: the object must stand in the same grid cell.
		if( m_Grid.IsSameCell( other.gameObject.transform.position, transform.position) == false ) { return; }

		
		// Was not null, meaning we're dealing with a player...
		if (m_InteractedWithReceiver != null && !string.IsNullOrEmpty (m_InteractedWithReceiverFunction))
		{
			m_InteractedWithReceiver.SendMessage (m_InteractedWithReceiverFunction, 
												  other);
		}
		
		if (m_Animator != null)
		{
			m_Animator.Play (m_InteractedWithAnimName);
		}

		if (m_SetGridCellBuildableAfterInteraction == true)
		{
			m_Grid.OnSetCellBuildable (transform.position, true);
		}

		// Together with disabling the collider, this makes the interaction happen only once.
		m_InteractedWith = true;
		
		m_CollectibleCache.ObtainedCollectible (m_Type);

		collider.enabled = false;
		
		if (audio != null)
		{
			audio.Play ();
		}
		
		if (m_DestroyAfterInteraction)
		{
			// Destruction waits for the sound to finish. A 1.5 second clip gives a 1.7 second
			// delay, and with no clip the delay is 0.2 seconds.
			float clipLength = (audio != null && audio.clip != null) ? audio.clip.length : 0.0f;
			Destroy (gameObject, clipLength + 0.2f);
		}
	}
}
