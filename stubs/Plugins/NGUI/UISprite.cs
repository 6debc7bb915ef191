// Stand-in for NGUI's UISprite (NGUI UI plugin): a sprite widget named by its atlas sprite, with
// a fill amount; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
    [SerializeField] private float mFillAmount = 1f;

    /// <summary>The filled part, clamped to 0..1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
