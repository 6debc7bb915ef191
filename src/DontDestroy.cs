using UnityEngine;

public class DontDestroy : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
        // Called in Start, so a scene load before Start still destroys it.
        DontDestroyOnLoad(gameObject);
    }
}
