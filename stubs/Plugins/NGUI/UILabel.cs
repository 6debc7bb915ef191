// Stand-in for NGUI's UILabel (NGUI UI plugin): a text widget; nothing is drawn, the text is kept.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Font trueTypeFont;
}
