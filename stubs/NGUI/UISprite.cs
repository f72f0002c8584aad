// Stand-in for NGUI's UISprite: keeps the name of the sprite to show; nothing is drawn.
public class UISprite : UIWidget
{
    public string spriteName;
}
