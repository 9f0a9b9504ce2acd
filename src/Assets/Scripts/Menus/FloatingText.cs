/*
 * One pooled popup made of a text and a sprite. DoFloat restarts every tweener on both objects.
 * When a tween reports it has finished, the popup moves to the world origin and deactivates, and
 * FloatingTextManager then counts it as free.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    public UISprite m_Sprite;
    public AceMenuItemText m_Text;
    
    public void SetText(string text)
    {
        m_Text.SpriteText.text = text;
    }
    
    public void SetSprite(string spriteName)
    {
        m_Sprite.spriteName = spriteName;
    }
    
    public void DoFloat()
    {
        PlayTweens(m_Sprite.gameObject, true);
        PlayTweens(m_Text.gameObject, true);
    }
    
    private void PlayTweens(GameObject go, bool forward)
    {
        UITweener[] tweeners = go.GetComponents<UITweener>();
        
        for (int i = 0; i < tweeners.Length; i++)
        {
            // Reset before Play, so a reused popup starts each tween from the beginning.
            tweeners[i].Reset();
            tweeners[i].Play(true);
        }
    }
    
    private void OnTweenFinished()
    {
        // set position back to zero
        transform.position = Vector3.zero;        
        gameObject.SetActive(false);     
    }
}
