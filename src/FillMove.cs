/*
 * Animates a UITexture's fill amount every frame at Speed per second. The fill goes from full to
 * empty when isO2Z is set, and from empty to full otherwise.
 */
using UnityEngine;

public class FillMove : MonoBehaviour
{

    UITexture Texture;
    public float Speed;

    public bool isO2Z;

    /// <summary>
    /// The texture is cached here so that Start can set its starting fill.
    /// </summary>
    void Awake()
    {
        Texture = transform.GetComponent<UITexture>();
    }

    void Start()
    {
        if (isO2Z)
        {
            Texture.fillAmount = 1f;
        }
        else
        {
            Texture.fillAmount = 0f;

        }


    }

    // Update is called once per frame
    void Update()
    {
        ChangeFill();


    }

    void ChangeFill()
    {
        if (isO2Z)
        {
            if (Texture.fillAmount != 0)
            {
                // At Speed 2 and 60 frames per second, each frame removes about 0.033, so emptying
                // takes about half a second.
                Texture.fillAmount -= Time.deltaTime * Speed;
            }
        }
        else
        {
            if (Texture.fillAmount != 1f)
            {
                Texture.fillAmount += Time.deltaTime * Speed;
            }

        }

    }




}
