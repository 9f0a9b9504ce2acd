/*
 * Controls how an egg looks: it shows or hides its mesh, shadow and grid child, swaps its texture
 * to a cracked look and plays a hatch particle burst. Start must run first. It clones the hatch
 * emitter and finds the "Shadow" and "Grid Display" children that the other methods use.
 */
using UnityEngine;
using System.Collections;

public class Egg : GameEntity 
{
	public ParticleEmitter m_HatchEffect;
	
	private GameObject m_Shadow;
	private GameObject m_GridDisplay;

    private static Vector2 CrackedTextureOffset = new Vector2(0, 0.50f);

    public void ShowGrid(Vector3 position, bool showGrid)
    {
        m_GridDisplay.transform.position = position;
        m_GridDisplay.SetActive(showGrid);
    }
	
	public void Start()
	{	
        m_HatchEffect = (ParticleEmitter)Instantiate(m_HatchEffect);
        StopHatchEffect();
		
		m_Shadow = Utils.FindChild(gameObject, "Shadow");
        if(m_Shadow == null)
        {
            Debug.LogError("null egg shadow");
        }
		
		m_GridDisplay = Utils.FindChild(gameObject, "Grid Display");
        if(m_GridDisplay == null)
            Debug.LogError("null egg m_GridDisplay");
	}
	
	public void Show()
	{
		ShowGrid(this.transform.position, true);
		Renderer.enabled = true;
		m_Shadow.SetActive(true);
	}
	
	public void Hide()
	{
		Renderer.enabled = false;
		m_Shadow.SetActive(false);
        m_GridDisplay.SetActive(false);
	}
	
	public void CrackEgg()
	{
        // Writing to sharedMaterial changes every renderer that uses this material, not just this
        // egg.
        Renderer.sharedMaterial.SetTextureOffset("_MainTex", CrackedTextureOffset);
	}
	
	public void UnCrackEgg()
	{
		Renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
	}
	
	public void ShowHatchEffect()
	{
		// The clone has no parent, so its local position equals the egg's world position.
		m_HatchEffect.transform.localPosition = Transform.position;
		m_HatchEffect.emit = true;
		StartCoroutine(EffectStopper(m_HatchEffect));
	}
	
	public void StopHatchEffect()
	{
		m_HatchEffect.emit = false;
	}
	
	private IEnumerator EffectStopper(ParticleEmitter emitter)
	{
        // Hides the egg halfway through the particles' minimum lifetime and stops emission after
        // the other half. With minEnergy 2, the egg hides at 1s and emission stops at 2s.
        yield return new WaitForSeconds((m_HatchEffect.minEnergy * 0.5f));
		Renderer.enabled = false;
        yield return new WaitForSeconds((m_HatchEffect.minEnergy * 0.5f));
		m_HatchEffect.emit = false;
	}
}
