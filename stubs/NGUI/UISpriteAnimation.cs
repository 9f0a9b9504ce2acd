// Stand-in for NGUI's UISpriteAnimation: keeps the name prefix of its frames and the frame rate (0:
// paused). There is no atlas to list the frames from, so Reset shows the first frame, named by the prefix,
// on the UISprite beside it.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = string.Empty;

    public void Reset()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = namePrefix;
        }
    }
}
