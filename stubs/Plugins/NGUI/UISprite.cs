// Stand-in for NGUI's UISprite (NGUI UI plugin): a sprite widget named by its atlas sprite, with
// a fill amount; nothing is drawn.
public class UISprite : UIBasicSprite
{
    public string spriteName = "";
}
