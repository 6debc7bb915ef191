// Stand-in for NGUI's UISlider (NGUI UI plugin): a progress bar whose value runs from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [SerializeField] private float mValue = 1f;

    /// <summary>The slider's position, clamped to 0..1.</summary>
    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
