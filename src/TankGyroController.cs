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
    private Vector3 temp = Vector3.zero;
    private Vector3 lowPassValue = Vector3.zero;
    public Vector3 rotationRate = Vector3.zero;

    protected void Awake()
    {
        AttachGyro();
    }

    private void Start()
    {
        // Seeds the filter with the first reading so the first frame does not produce a large jump
        // from zero.
        lowPassValue = GetAmplifyAccelerometer();
    }

    protected void Update()
    {
        // With a gyroscope, temp keeps its last value. Each frame still flips its components and
        // adds them before CameraRotationHandler overwrites the rotation.
        if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)
        {
            temp = LowPassFilterAccelerometer();
        }
        temp = new Vector3(temp.x, 0f - temp.y, 0f);
        // Tilt pitch is inverted here compared with the shooting controller.
        temp.x = 0f - temp.x;
        base.transform.localEulerAngles += temp;
        base.transform.localEulerAngles = AdjustX(base.transform.localEulerAngles);
        if (gyroEnabled)
        {
            CameraRotationHandler();
        }
    }

    private void CheckAudio(float x)
    {
        TankFirstPerson componentInParent = GetComponentInParent<TankFirstPerson>();
        componentInParent.CheckHorizontialAudio(x);
    }

    private void SynchrRotation()
    {
        CmdSendServerPos(base.transform.eulerAngles);
        LerpPosition();
    }

    private void LerpPosition()
    {
        base.transform.eulerAngles = base.transform.rotation.eulerAngles;
    }

    public void CmdSendServerPos(Vector3 rotate)
    {
        base.transform.localEulerAngles = rotate;
    }

    private Vector3 GetAmplifyAccelerometer()
    {
        return Input.acceleration * 360f;
    }

    private Vector3 LowPassFilterAccelerometer()
    {
        bool flag = false;
        Vector3 amplifyAccelerometer = GetAmplifyAccelerometer();
        // Tilting back toward level zeroes the yaw step, so only tilting further turns the turret.
        if ((amplifyAccelerometer.x > 0f && lowPassValue.x > 0f && lowPassValue.x > amplifyAccelerometer.x) || (amplifyAccelerometer.x < 0f && lowPassValue.x < 0f && lowPassValue.x < amplifyAccelerometer.x))
        {
            flag = true;
        }
        Vector3 vector = Vector3.Lerp(lowPassValue, GetAmplifyAccelerometer(), LowPassFilterFactor);
        Vector3 vector2 = vector - lowPassValue;
        lowPassValue = vector;
        return new Vector3((!(vector.z > 0f)) ? (0f - vector2.y) : vector2.y, flag ? 0f : (0f - vector2.x), 0f);
    }

    /// <summary>
    /// Clamps pitch to 355 through 5 degrees, split at 180, and drops roll.
    /// </summary>
    private Vector3 AdjustX(Vector3 eulerAngles)
    {
        Vector3 vector = eulerAngles;
        if (vector.x < 355f && vector.x > 180f)
        {
            vector.x = 355f;
        }
        else if (vector.x > 5f && vector.x < 180f)
        {
            vector.x = 5f;
        }
        return new Vector3(vector.x, vector.y, 0f);
    }

    private void CameraRotationHandler()
    {
        Quaternion quaternion = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        // Pitch is negated before clamping so that tilting the device up raises the turret.
        quaternion.eulerAngles = new Vector3(0f - quaternion.eulerAngles.x, quaternion.eulerAngles.y, quaternion.eulerAngles.z);
        quaternion.eulerAngles = AdjustX(quaternion.eulerAngles);
        Quaternion localRotation = Quaternion.Euler(quaternion.eulerAngles);
        base.transform.localRotation = localRotation;
    }

    private void AttachGyro()
    {
        // Without a gyroscope the tilt turns the turret; the gyro attitude would overwrite it every frame.
        gyroEnabled = MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope;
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
        Quaternion quaternion = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        base.transform.eulerAngles = new Vector3(quaternion.eulerAngles.x, quaternion.eulerAngles.y, 0f);
        _camera = Camera.main.transform;
        _sceneRoot = GameObject.Find("SceneRoot").transform;
        MoveSceneWhenCameraRotate();
    }

    private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            // Only the heading is calibrated; a zero vector falls back to identity.
            Vector3 vector = Input.gyro.attitude * -Vector3.forward;
            vector.z = 0f;
            if (vector == Vector3.zero)
            {
                calibration = Quaternion.identity;
            }
            else
            {
                calibration = Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, vector);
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
            cameraBase = base.transform.rotation;
        }
    }

    private static Quaternion ConvertRotation(Quaternion q)
    {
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
        // Removes calibration, then the base tilt, so the starting pose reads as identity.
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }

    /// <summary>
    /// Turns the scene root around the tank by the yaw change, then re-centres the root at the
    /// origin and shifts the tank to match.
    /// </summary>
    private void MoveSceneWhenCameraRotate()
    {
        float y = base.transform.eulerAngles.y - _cameraEulerAngleY;
        _sceneRoot.RotateAround(base.transform.position, Vector3.up, y);
        Vector3 vector = _sceneRoot.position * -1f;
        _sceneRoot.position = Vector3.zero;
        Matrix4x4 matrix4x = default(Matrix4x4);
        matrix4x.SetColumn(0, new Vector4(1f, 0f, 0f, 0f));
        matrix4x.SetColumn(1, new Vector4(0f, 1f, 0f, 0f));
        matrix4x.SetColumn(2, new Vector4(0f, 0f, 1f, 0f));
        matrix4x.SetColumn(3, new Vector4(vector.x, vector.y, vector.z, 1f));
        base.transform.position = matrix4x.MultiplyPoint(base.transform.position);
        _cameraEulerAngleY = base.transform.eulerAngles.y;
    }
}
