/*
 * Swaps the MeshRenderer's material to TargetMat DelayTime seconds after Awake, via a name-based
 * Invoke.
 */
using UnityEngine;

public class DelayChangeMat : MonoBehaviour
{
    public float DelayTime;
    public Material TargetMat;
    public MeshRenderer MeshRender;

	// Use this for initialization
	void Awake()
    {
        Invoke("ChangeMat", DelayTime);
	}

    void ChangeMat()
    {
        MeshRender.material = TargetMat;
    }
}
