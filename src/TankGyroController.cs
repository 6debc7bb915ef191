/*
 * Aims this transform from device tilt or gyro attitude, with pitch and yaw both held in its local
 * angles. Each frame Update adds tiltStep to the local angles and clamps pitch through AdjustX.
 * When gyroEnabled is set, CameraRotationHandler then replaces the local rotation with the
 * calibrated attitude, its pitch inverted. Awake runs a one-off calibration chain ending in Init,
 * which sets the start world rotation and re-centres SceneRoot on this object. Start then seeds
 * the filter with the current reading.
 */
using UnityEngine;

/// <summary>
/// Tank turret view. It works like the shooting controller, but pitch is held within 5 degrees of
/// level.
/// </summary>
public class TankGyroController : MonoBehaviour
{
    private bool gyroEnabled;
    private Transform _sceneRoot;
    private Transform _camera;
    private float _cameraEulerAngleY;
    private float LowPassFilterFactor = 0.5f;
    private Quaternion baseIdentity = Quaternion.Euler(90f, 0f, 0f);
    private Quaternion cameraBase = Quaternion.identity;
    private Quaternion calibration = Quaternion.identity;
    private Quaternion baseOrientation = Quaternion.Euler(90f, 0f, 0f);
    private Quaternion baseOrientationRotationFix = Quaternion.identity;
    private Quaternion referanceRotation = Quaternion.identity;
    public float speed = 50f;
    private Vector3 tiltStep = Vector3.zero;
    /// <summary>
    /// Last filtered reading, in acceleration times 360, and the base for the next step.
    /// </summary>
    private Vector3 lowPassValue = Vector3.zero;
    public Vector3 rotationRate = Vector3.zero;

    protected void Awake()
    {
        AttachGyro();
    }

    private void Start()
    {
        // Seeding with the live reading makes the first filtered step near zero instead of half
        // the full reading.
        lowPassValue = GetAmplifyAccelerometer();
    }

    protected void Update()
    {
        // With a gyroscope, tiltStep keeps its last value. Each frame still flips its components and
        // adds them before CameraRotationHandler overwrites the rotation.
        if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)
        {
            tiltStep = LowPassFilterAccelerometer();
        }
        // Both axes flip: a filter result of (-36, -18, 0) becomes (36, 18, 0). From pitch 0 that
        // reaches 36, which AdjustX clamps to 5, while yaw grows by 18.
        tiltStep = new Vector3(tiltStep.x, 0f - tiltStep.y, 0f);
        tiltStep.x = 0f - tiltStep.x;
        base.transform.localEulerAngles += tiltStep;
        base.transform.localEulerAngles = AdjustX(base.transform.localEulerAngles);
        if (gyroEnabled)
        {
            CameraRotationHandler();
        }
    }

    private void CheckAudio(float x)
    {
        // GetComponentInParent checks this object first and then its ancestors.
        TankFirstPerson firstPerson = GetComponentInParent<TankFirstPerson>();
        firstPerson.CheckHorizontialAudio(x);
    }

    private void SynchrRotation()
    {
        // World angles go into a method that writes local angles, so the two agree only while the
        // parent has no rotation.
        CmdSendServerPos(base.transform.eulerAngles);
        LerpPosition();
    }

    private void LerpPosition()
    {
        // Reassigns the world rotation from its own euler angles.
        base.transform.eulerAngles = base.transform.rotation.eulerAngles;
    }

    public void CmdSendServerPos(Vector3 rotate)
    {
        // Writes rotate as this transform's local euler angles.
        base.transform.localEulerAngles = rotate;
    }

    private Vector3 GetAmplifyAccelerometer()
    {
        return Input.acceleration * 360f;
    }

    private Vector3 LowPassFilterAccelerometer()
    {
        bool tiltingBack = false;
        Vector3 amplifyAccelerometer = GetAmplifyAccelerometer();
        // The x reading is easing back toward zero on the same side, such as 100 after 150; the
        // yaw step is then dropped.
        if ((amplifyAccelerometer.x > 0f && lowPassValue.x > 0f && lowPassValue.x > amplifyAccelerometer.x) || (amplifyAccelerometer.x < 0f && lowPassValue.x < 0f && lowPassValue.x < amplifyAccelerometer.x))
        {
            tiltingBack = true;
        }
        // Factor 0.5 puts filtered at the midpoint, so step is half the gap between the last
        // filtered value and the new reading.
        Vector3 filtered = Vector3.Lerp(lowPassValue, GetAmplifyAccelerometer(), LowPassFilterFactor);
        Vector3 step = filtered - lowPassValue;
        lowPassValue = filtered;
        // Pitch comes from the y step, with its sign set by filtered z; yaw comes from the negated
        // x step unless the reading is easing back.
        return new Vector3((!(filtered.z > 0f)) ? (0f - step.y) : step.y, tiltingBack ? 0f : (0f - step.x), 0f);
    }

    private Vector3 AdjustX(Vector3 eulerAngles)
    {
        Vector3 angles = eulerAngles;
        // Keeps pitch within 5 degrees of level in 0–360 form: 200 becomes 355 and 90 becomes 5,
        // while 3 and 358 pass unchanged. Roll is dropped.
        if (angles.x < 355f && angles.x > 180f)
        {
            angles.x = 355f;
        }
        else if (angles.x > 5f && angles.x < 180f)
        {
            angles.x = 5f;
        }
        return new Vector3(angles.x, angles.y, 0f);
    }

    private void CameraRotationHandler()
    {
        Quaternion rotation = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        // Inverts pitch: a pitch of 10 with no roll is stored as -10, reads back as 350, and
        // AdjustX then clamps it to 355.
        rotation.eulerAngles = new Vector3(0f - rotation.eulerAngles.x, rotation.eulerAngles.y, rotation.eulerAngles.z);
        rotation.eulerAngles = AdjustX(rotation.eulerAngles);
        Quaternion localRotation = Quaternion.Euler(rotation.eulerAngles);
        // This is a local rotation, so any parent rotation still applies on top.
        base.transform.localRotation = localRotation;
    }

    private void AttachGyro()
    {
        // Without a gyroscope the tilt turns the turret; the gyro attitude would overwrite it every frame.
        gyroEnabled = MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope;
        // Calls run in dependency order: calibration reads the rotation set by
        // ResetBaseOrientation, the reference rotation needs both, and Init needs it along with
        // cameraBase.
        ResetBaseOrientation();
        UpdateCalibration(true);
        UpdateCameraBaseRotation(false);
        RecalculateReferenceRotation();
        Init();
    }

    private void OnGUI()
    {
    }

    private void Init()
    {
        Quaternion rotation = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        // Sets world angles, whereas Update later works on local ones.
        base.transform.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y, 0f);
        _camera = Camera.main.transform;
        // GameObject.Find returns null when no active SceneRoot exists, and reading transform from
        // it then throws.
        _sceneRoot = GameObject.Find("SceneRoot").transform;
        MoveSceneWhenCameraRotate();
    }

    private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            // This flattened vector and the up axis both have z = 0, so calibration is a turn
            // about z only; a heading of zero falls back to identity.
            Vector3 heading = Input.gyro.attitude * -Vector3.forward;
            heading.z = 0f;
            if (heading == Vector3.zero)
            {
                calibration = Quaternion.identity;
            }
            else
            {
                calibration = Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, heading);
            }
        }
        else
        {
            calibration = Input.gyro.attitude;
        }
    }

    private void UpdateCameraBaseRotation(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            Vector3 forward = base.transform.forward;
            forward.y = 0f;
            if (forward == Vector3.zero)
            {
                cameraBase = Quaternion.identity;
            }
            else
            {
                cameraBase = Quaternion.FromToRotation(Vector3.forward, forward);
            }
        }
        else
        {
            // AttachGyro takes this branch, capturing the rotation placed in the scene.
            cameraBase = base.transform.rotation;
        }
    }

    private static Quaternion ConvertRotation(Quaternion q)
    {
        // Negating z and w converts the right-handed gyro quaternion into Unity's left-handed
        // frame.
        return new Quaternion(q.x, q.y, 0f - q.z, 0f - q.w);
    }

    private Quaternion GetRotFix()
    {
        return Quaternion.identity;
    }

    private void ResetBaseOrientation()
    {
        baseOrientationRotationFix = GetRotFix();
        baseOrientation = baseOrientationRotationFix * baseIdentity;
    }

    private void RecalculateReferenceRotation()
    {
        // Applied to the attitude, this undoes the calibration heading and then the 90-degree x
        // turn of baseOrientation.
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }

    private void MoveSceneWhenCameraRotate()
    {
        // Only Init calls this, while _cameraEulerAngleY is still 0, so SceneRoot turns by the
        // full starting yaw.
        float y = base.transform.eulerAngles.y - _cameraEulerAngleY;
        _sceneRoot.RotateAround(base.transform.position, Vector3.up, y);
        // SceneRoot returns to the origin and this object moves by the same offset, keeping their
        // spacing; the matrix is a pure translation.
        Vector3 offset = _sceneRoot.position * -1f;
        _sceneRoot.position = Vector3.zero;
        Matrix4x4 translation = default(Matrix4x4);
        translation.SetColumn(0, new Vector4(1f, 0f, 0f, 0f));
        translation.SetColumn(1, new Vector4(0f, 1f, 0f, 0f));
        translation.SetColumn(2, new Vector4(0f, 0f, 1f, 0f));
        translation.SetColumn(3, new Vector4(offset.x, offset.y, offset.z, 1f));
        base.transform.position = translation.MultiplyPoint(base.transform.position);
        _cameraEulerAngleY = base.transform.eulerAngles.y;
    }
}
