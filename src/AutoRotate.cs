/*
 * Spins this transform about RotAxis by RotSpeed degrees every frame, so the speed depends on
 * frame rate.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
	public Vector3 RotAxis = Vector3.back;
	public float RotSpeed = 3f;

	void Update () {
		transform.Rotate (RotAxis, RotSpeed);
	}
}
