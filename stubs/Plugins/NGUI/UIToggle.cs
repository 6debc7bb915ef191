// Stand-in for NGUI's UIToggle (NGUI UI plugin): a checkbox that NGUI's OnClick message (a tap)
// flips. Toggles sharing a group number other than 0 are radio buttons: turning one on turns the
// others off, and a tap on the one that is on leaves it on. onChange runs on every change.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public int group;
    [System.NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool m_Value;

    public bool value
    {
        get { return m_Value; }
        set
        {
            if (value == m_Value || (!value && group != 0))
            {
                return;
            }
            m_Value = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                {
                    if (other != this && other.group == group && other.m_Value)
                    {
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
