/*
 * Opens the version-update view through UGUIViewManager when the scene starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class VerUpdateDemo : MonoBehaviour {

	void Start ()
	{
		UGUIViewManager.Instance.OpenView(UGUIViewType.VersionUpdate,true,true);
	}

	void Update () {
		
	}
}
