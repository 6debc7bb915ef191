// Stand-in for NGUI's UIBasicSprite (NGUI UI plugin): the base of UISprite and UITexture, a widget
// with a fill amount; nothing is drawn.
using UnityEngine;

public abstract class UIBasicSprite : MonoBehaviour
{
    [SerializeField] private float mFillAmount = 1f;

    /// <summary>The filled part, clamped to 0..1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
