// Stand-in for NGUI's UIImageButton: shows its normal or pressed sprite on its target sprite as the
// "OnPress" messages arrive (no hover here); draws nothing.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void Awake()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
    }

    void OnPress(bool pressed)
    {
        SetSprite(pressed ? pressedSprite : normalSprite);
    }

    void SetSprite(string spriteName)
    {
        if (target != null && !string.IsNullOrEmpty(spriteName))
        {
            target.spriteName = spriteName;
        }
    }
}
