// Stand-in for NGUI's UIButton (NGUI UI plugin): runs its onClick delegates when the object gets
// NGUI's OnClick message (a tap).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    [System.NonSerialized] public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
