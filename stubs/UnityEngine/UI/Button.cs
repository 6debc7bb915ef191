// Stand-in for UnityEngine.UI.Selectable and Button (Unity UI): a tap invokes onClick when the
// button is active and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// Stand-in only: a tap on the button (the player's `click`). Returns false, and calls
        /// nothing, when the button is inactive, disabled or not interactable.
        /// </summary>
        public bool Press()
        {
            if (!IsActive() || !interactable)
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }
}
