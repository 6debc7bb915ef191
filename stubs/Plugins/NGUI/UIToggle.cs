// Stand-in for NGUI's UIToggle (NGUI UI plugin): a checkbox that NGUI's OnClick message (a tap)
// flips. Toggles sharing a group number other than 0 are radio buttons: turning one on turns the
// others off, and a tap on the one that is on leaves it on. onChange runs on every change.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public int group;
    public bool startsActive;
    [System.NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool m_Set;
    private bool m_Value;

    public bool value
    {
        get { return m_Set ? m_Value : startsActive; }
        set
        {
            if (value == this.value || (!value && group != 0))
            {
                return;
            }
            m_Set = true;
            m_Value = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                {
                    if (other != this && other.group == group && other.value)
                    {
                        other.m_Set = true;
                        other.m_Value = false;
                        EventDelegate.Execute(other.onChange);
                    }
                }
            }
            EventDelegate.Execute(onChange);
        }
    }

    private void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
