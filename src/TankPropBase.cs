using UnityEngine;

/// <summary>
/// Pickups override Execute to apply their effect, and call the base to play the pickup sound.
/// </summary>
public abstract class TankPropBase : MonoBehaviour
{
    protected ETankPropType type;
    protected TankGoodsData data;

    public virtual void Execute()
    {
        SoundManager.Instance.PlayAudioEffect("Tank_pickupbox", 1f);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
