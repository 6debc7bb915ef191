/*
 * Scrolls a UITexture's UV window every frame by Speedx and Speedy per second. The window shows
 * the full width and a Height-sized slice of the texture vertically.
 */
using UnityEngine;

public class TextureMove : MonoBehaviour
{

    public UITexture player2bg;

    float offset_x;
    float offset_y;

    public float Speedx;
    public float Speedy;

    public float Height = 0.05f;

    // Update is called once per frame
    void Update()
    {




        // The offsets keep growing without a bound.
        offset_y += Time.deltaTime * Speedy;
        offset_x += Time.deltaTime * Speedx;

        player2bg.GetComponent<UITexture>().uvRect = new Rect(offset_x, offset_y, 1f, Height);




    }
}
