// Stand-in for NGUI's UITexture (NGUI UI plugin): a texture widget with its UV rectangle and fill
// amount; nothing is drawn.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] private float mFillAmount = 1f;

    /// <summary>The filled part, clamped to 0..1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
