// Stand-in for NGUI's UIImageButton: shows its normal, hover or pressed sprite on its target sprite as
// the "OnHover" and "OnPress" messages arrive; draws nothing.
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

    void OnHover(bool isOver)
    {
        SetSprite(isOver ? hoverSprite : normalSprite);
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
