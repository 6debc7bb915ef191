using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public float LifeTime = 2f;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Counts down in place; a value of zero or less destroys on the first frame.
        LifeTime -= Time.deltaTime;

        if(LifeTime <= 0f)
        {
            Destroy(gameObject);
        }
	}
}
