// Stand-in for NGUI's UISlicedSprite: a UISprite drawn as nine slices; here it only keeps the sprite's state.
public class UISlicedSprite : UISprite
{
}
