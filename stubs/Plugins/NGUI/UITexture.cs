// Stand-in for NGUI's UITexture (NGUI UI plugin): a texture widget with its UV rectangle and fill
// amount; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
