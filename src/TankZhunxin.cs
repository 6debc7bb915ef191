using System;
using UnityEngine;

public class TankZhunxin : MonoBehaviour
{
    /// <summary>
    /// The crosshair type marker for this object.
    /// </summary>
    public ETankZhunxin Type;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
