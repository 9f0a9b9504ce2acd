// Stand-in for NGUI's UISprite: keeps the name of the atlas sprite it shows (and its colour); draws nothing.
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}
