using UnityEngine;

public class ShaderList : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shader references assigned in the Inspector. Start and Update do nothing.
    /// </summary>
    public Shader[] list;
}
