// Stand-in for NGUI's UIInput (NGUI UI plugin): a text input field; the player's `type` command
// sets its value.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = "";
}
