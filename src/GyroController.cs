/*
 * Turns the device gyroscope into this object's rotation. Awake enables the gyro and fixes a
 * reference: a base orientation and a horizontal calibration, both taken at start, combine into
 * referanceRotation, and cameraBase holds the object's starting rotation. Each Update puts that
 * reference in front of the live attitude, converts the result to Unity's frame and applies it on
 * top of cameraBase. Once at start, it also turns the SceneRoot around the main camera by the
 * camera's yaw, then moves the root to the origin and shifts the camera by the same amount.
 */
using UnityEngine;

public class GyroController : MonoBehaviour
{
    Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
    Quaternion cameraBase = Quaternion.identity;
    Quaternion calibration = Quaternion.identity;
    Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
    Quaternion baseOrientationRotationFix = Quaternion.identity;
    Quaternion referanceRotation = Quaternion.identity;

    public float speed = 50.0f;

    private Transform _sceneRoot;
    private Transform _camera;



    // The angle y of mobile camera at the last time.
    private float _cameraEulerAngleY = 0f;

    public Vector3 GyroVal;
    private float LowPassFilterFactor = 0.5f;


    protected void Awake()
    {
        AttachGyro();
    }

    private Quaternion GyroAttitude
    {
        get { return Input.gyro.attitude; }
    }
    protected void Update()
    {
        CameraRotationHandler();
    }

    private void CameraRotationHandler()
    {
        // Same formula as Init, but roll is kept; passing the result through Euler angles gives
        // the same rotation back.
        Quaternion ouput = cameraBase * (ConvertRotation(referanceRotation * GyroAttitude) * GetRotFix());
        transform.rotation = Quaternion.Euler(ouput.eulerAngles);
    }





    /// <summary>
    /// You need to attach gyro first and then you can latch on gyro.
    /// </summary>
    private void AttachGyro()
    {
        Input.gyro.enabled = true;
        ResetBaseOrientation();
        UpdateCalibration(true);
        // cameraBase takes the object's full rotation at start, so whatever rotation the scene
        // gave it stays the base the gyro turns from.
        UpdateCameraBaseRotation(false);
        // RecalculateReferenceRotation reads baseOrientation and calibration, which the calls
        // above set, and Init needs its result, so these steps must stay in this order.
        RecalculateReferenceRotation();
        Init();
    }

    private void Init()
    {
        Quaternion ouput = cameraBase * (ConvertRotation(referanceRotation * GyroAttitude) * GetRotFix());
        // Roll is dropped only here, for the first pose; later updates keep it.
        transform.eulerAngles = new Vector3(ouput.eulerAngles.x, ouput.eulerAngles.y, 0);
        
        _camera = Camera.main.transform;
        // Camera.main and an object named SceneRoot must exist when Awake runs, or these lookups
        // fail.
        _sceneRoot = GameObject.Find("SceneRoot").transform;
        MoveSceneWhenCameraRotate();
    }

    /// <summary>
    /// Update the gyro calibration.
    /// </summary>
    private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            // Turns the device's -z axis by the current attitude and flattens it, keeping only its
            // x and y parts.
            var fixedRotation = GyroAttitude * (new Vector3(0, 0, -1));
            fixedRotation.z = 0;
            // When that axis lies along z, no direction is left to rotate toward, so calibration
            // falls back to identity.
            if (fixedRotation == Vector3.zero)
            {
                calibration = Quaternion.identity;
            }
            else
            {
                // baseOrientationRotationFix is identity here, so this rotates Vector3.up onto the
                // flattened direction.
                calibration = Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fixedRotation);
            }
        }
        else
        {
            calibration = GyroAttitude;
        }
    }

    /// <summary>
    /// Update the camera base rotation.
    /// </summary>
    /// <param name="onlyHorizontal">Only y rotation.</param>
    private void UpdateCameraBaseRotation(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            var fixedRotation = transform.forward;
            // Keeps only the heading; a forward that points straight up or down leaves a zero
            // vector and gives identity.
            fixedRotation.y = 0;
            if (fixedRotation == Vector3.zero)
            {
                cameraBase = Quaternion.identity;
            }
            else
            {
                cameraBase = Quaternion.FromToRotation(new Vector3(0, 0, 1), fixedRotation);
            }
        }
        else
        {
            cameraBase = this.transform.rotation;
        }
    }
    /// <summary>
    /// Negating z and w mirrors the gyro's right-handed attitude into Unity's left-handed frame.
    /// </summary>
    private static Quaternion ConvertRotation(Quaternion q)
    {
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    private Quaternion GetRotFix()
    {
        return Quaternion.identity;
    }

    private void ResetBaseOrientation()
    {
        baseOrientationRotationFix = GetRotFix();
        // With the identity fix this equals baseIdentity, Euler(90, 0, 0).
        baseOrientation = baseOrientationRotationFix * baseIdentity;
    }

    private void RecalculateReferenceRotation()
    {
        // Undoes both the base tilt and the start calibration; Update puts it in front of each new
        // attitude.
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }

    /// <summary>
    /// Move the content when the camera rotation to keep the Unity Camera static.
    /// </summary>
    private void MoveSceneWhenCameraRotate()
    {
        // Yaw of the main camera since the last call; _cameraEulerAngleY starts at 0, so the first
        // call turns the root by the camera's whole yaw.
        float angleMove = Camera.main.transform.eulerAngles.y - _cameraEulerAngleY;

        _sceneRoot.RotateAround(Camera.main.transform.position, Vector3.up, angleMove);

        // Worked: if the root ends at (2, 0, 1) and the camera is at (0, 1, 0), the root moves to
        // the origin and the camera to (-2, 1, -1), so the camera keeps the same offset from the
        // root.
        Vector3 offset = _sceneRoot.position * -1;
        _sceneRoot.position = Vector3.zero;

        // Identity rotation with offset in the last column, so MultiplyPoint just adds offset to
        // the point.
        Matrix4x4 moveTheCamera = new Matrix4x4();

        moveTheCamera.SetColumn(0, new Vector4(1, 0, 0, 0));
        moveTheCamera.SetColumn(1, new Vector4(0, 1, 0, 0));
        moveTheCamera.SetColumn(2, new Vector4(0, 0, 1, 0));
        moveTheCamera.SetColumn(3, new Vector4(offset.x, offset.y, offset.z, 1));

        _camera.position = moveTheCamera.MultiplyPoint(_camera.position);

        // Stores the current yaw so a later call turns only by the change.
        _cameraEulerAngleY = Camera.main.transform.eulerAngles.y;
    }
}
