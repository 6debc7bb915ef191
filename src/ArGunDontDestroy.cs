/*
 * Keeps its GameObject alive across scene loads by calling DontDestroyOnLoad in Start.
 */
using UnityEngine;
/// <summary>
/// 防止Ar枪主要预制上重要物体被卸载
/// </summary>
public class ArGunDontDestroy : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
