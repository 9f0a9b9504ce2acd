/*
 * Projectile drawn as an animated UI sprite and reused by way of InUse. Set runs the base logic,
 * shows the sprite, resumes the animation at 30 fps and marks the projectile in use. On arrival,
 * the base hit logic runs, then the animation switches to the impact prefix for
 * m_ImpactDisplayTime. After that, Release hides and deactivates the object, resets its scale,
 * clears InUse and drops the callback.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UISlicedSprite))]
[RequireComponent(typeof(UISpriteAnimation))]
public class SpriteProjectile : Projectile
{
    const int DefaultFrameRate = 30;

    private AceMenuItemSprite m_AceSprite;

    private UISlicedSprite m_Sprite;
    private UISpriteAnimation m_UIAnimation;

    public float m_ImpactDisplayTime = 0.6f;
    public string m_ImpactNamePrefix = string.Empty;

    private bool m_bInUse = false;

    public AceMenuItemSprite Sprite
    {
        get { return m_AceSprite; }
    }

    public bool InUse
    {
        get { return m_bInUse; }
		set { m_bInUse = value; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_AceSprite = GetComponent<AceMenuItemSprite>();
        if (m_AceSprite == null)
        {
            Debug.LogError(string.Format("SpriteProjectile {0} doesn't have a AceMenuItemSprite component", name));
        }

        m_Sprite = GetComponent<UISlicedSprite>();
        if (m_Sprite == null)
        {
            Debug.LogError(string.Format("SpriteProjectile {0} doesn't have a UISlicedSprite component", name));
        }

        m_UIAnimation = GetComponent<UISpriteAnimation>();
        if (m_UIAnimation == null)
        {
            Debug.LogError(string.Format("SpriteProjectile {0} doesn't have a UISpriteAnimation component", name));
        }
    }

    public void DisplayImpactAnim()
    {
        StartCoroutine(ShowImpact(m_ImpactDisplayTime));
    }

    public void SetPauseAnimations(bool pause)
    {
        // Pausing works by setting the frame rate to 0. Unpausing always restores
        // DefaultFrameRate.
        m_UIAnimation.framesPerSecond = pause ? 0 : DefaultFrameRate;
    }

    public void SetAnimData(string projectileNamePrefix, string impactNamePrefix)
    {
        m_UIAnimation.namePrefix = projectileNamePrefix;
        m_ImpactNamePrefix = impactNamePrefix;
    }

    public override void Set(HitData hitData, GameObject source, uint projectileFlags)
    {
        base.Set(hitData, source, projectileFlags);

        m_Sprite.enabled = true;
        SetPauseAnimations(false);

        InUse = true;
    }

    public void SetupSpriteProjectile()
    {
    }

    protected override void OnReachedDistination()
    {
        base.OnReachedDistination();
        StartCoroutine(ShowImpact(m_ImpactDisplayTime));
    }

    IEnumerator ShowImpact(float impactLength)
    {
        m_UIAnimation.namePrefix = m_ImpactNamePrefix;
        // Resets the animation so the impact frames start from the beginning under the new prefix.
        m_UIAnimation.Reset();
        yield return new WaitForSeconds(impactLength);

        Release();
    }

    public void Release()
    {
        m_Sprite.enabled = false;
        // The object stays inactive until a later Set reactivates it through base.Set.
        gameObject.SetActive(false);
        Transform.localScale = Vector3.one;
        
        InUse = false;

        // Clears the callback so a reused projectile cannot call the previous shot's callback.
        m_CollisionCallBack = null;
    }
}
