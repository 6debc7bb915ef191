// Stand-in for UnityEngine.UI.InputField (Unity UI): holds the text typed into it (the player's `type`).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text = "";
    }
}
