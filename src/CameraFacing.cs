/*
 * Turns the object every frame so it faces the main camera like a billboard. The chosen local axis
 * follows the camera's matching direction, so the object also rolls with the camera.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour
{
    private Camera referenceCamera;
    public bool reverseFace = false; //used if the display is not the right way around.
    public enum Axis { up, down, left, right, forward, back };
    public Axis axis = Axis.up; //axis the display is pointing on.

    public Vector3 GetAxis(Axis refAxis)
    {
        switch (refAxis)
        {
            case Axis.down:
                return Vector3.down;
            case Axis.forward:
                return Vector3.forward;
            case Axis.back:
                return Vector3.back;
            case Axis.left:
                return Vector3.left;
            case Axis.right:
                return Vector3.right;
        }

        // Axis.up, and any value not matched above, falls through to up.
        return Vector3.up;
    }

    void Awake()
    {
        // The camera is only looked up if none is set, so the camera found at Awake is kept even
        // if the main camera changes later.
        if (!referenceCamera)
            referenceCamera = Camera.main;
    }

    void Update()
    {
        // This target is a point one unit from the object along the camera's back direction.
        // Looking at it makes the object face back toward the camera, or the same way as the
        // camera when reverseFace is set.
        Vector3 targetPos = transform.position + referenceCamera.transform.rotation * (reverseFace ? Vector3.forward : Vector3.back);
        // The camera's rotation applied to the chosen axis gives the up hint for LookAt.
        Vector3 targetOrientation = referenceCamera.transform.rotation * GetAxis(axis);

        transform.LookAt(targetPos, targetOrientation);
    }

}
