// Stand-in for UnityEngine.UI.Graphic, Text, Image and RawImage (Unity UI): they draw nothing and
// keep what they would show (the text, the sprite, the texture) for the player's `screen`.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
