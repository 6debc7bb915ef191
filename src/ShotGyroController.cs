/*
 * Turns device tilt into an aim split across transforms: this root carries yaw and its child
 * objects carry pitch. Each frame Update passes a filtered accelerometer step to AdjustX, which
 * adds it to the current angles when no gyroscope is reported. With a gyroscope the step is zero,
 * and CameraRotationHandler then passes the calibrated attitude, whose angles replace the current
 * ones. AdjustX clamps pitch through LimitAngle to 45 degrees below and 65 above level, and maps
 * the result to a frame number for ShotPlayerController. Awake runs a one-off calibration chain
 * ending in Init, which sets the start rotation and re-centres SceneRoot on this object.
 */
using UnityEngine;

public class ShotGyroController : MonoBehaviour
{
    /// <summary>
    /// Copied from AppManager once in AttachGyro; Update re-reads DeviceSupportsGyroscope for the
    /// step but uses this flag to decide whether CameraRotationHandler runs.
    /// </summary>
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
    /// <summary>
    /// Set once in AttachGyro; multiplying the gyro attitude by it expresses the attitude relative
    /// to the calibrated start.
    /// </summary>
    private Quaternion referanceRotation = Quaternion.identity;
    public float speed = 50f;
    /// <summary>
    /// Last filtered reading, in acceleration times 360. It starts at zero, so the first filtered
    /// step is half the full reading.
    /// </summary>
    private Vector3 lowPassValue = Vector3.zero;
    /// <summary>
    /// Pitch bands in Unity's 0–360 form: 0 to 45 is below level, and 295 (360 minus 65) to 360 is
    /// above it.
    /// </summary>
    private float DownAngle = 45f;
    private float UpAngle = 65f;

    protected void Awake()
    {
        AttachGyro();
    }

    protected void Update()
    {
        // With a gyroscope this stays zero, so AdjustX first levels pitch and yaw and
        // CameraRotationHandler then sets them from the attitude.
        Vector3 delta = Vector3.zero;
        if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)
        {
            delta = LowPassFilterAccelerometer();
        }
        // Example: a filter result of (-36, -18, 0) becomes (-36, 18, 0), giving pitch -36 on the
        // children and yaw +18 on the root.
        delta = new Vector3(delta.x, 0f - delta.y, 0f);
        AdjustX(delta);
        if (gyroEnabled)
        {
            CameraRotationHandler();
        }
    }

    private Vector3 GetAmplifyAccelerometer()
    {
        // Input.acceleration is in g, so each axis of a resting device lands within about
        // -360..360.
        return Input.acceleration * 360f;
    }

    private Vector3 LowPassFilterAccelerometer()
    {
        bool towardLevel = false;
        Vector3 amplifyAccelerometer = GetAmplifyAccelerometer();
        // The x reading is easing back toward zero on the same side as the last filtered value,
        // such as 100 after 150; its yaw step is then dropped.
        if ((amplifyAccelerometer.x > 0f && lowPassValue.x > 0f && lowPassValue.x > amplifyAccelerometer.x) || (amplifyAccelerometer.x < 0f && lowPassValue.x < 0f && lowPassValue.x < amplifyAccelerometer.x))
        {
            towardLevel = true;
        }
        // Factor 0.5 puts filtered at the midpoint, so step is half the gap. Example: last (0,0,0)
        // and reading (36,72,-300) give filtered and step both (18,36,-150).
        Vector3 filtered = Vector3.Lerp(lowPassValue, amplifyAccelerometer, LowPassFilterFactor);
        Vector3 step = filtered - lowPassValue;
        lowPassValue = filtered;
        // Pitch comes from the y step, with its sign flipped unless filtered z is positive, and
        // yaw from the negated x step. The example above yields (-36, -18, 0).
        return new Vector3((!(filtered.z > 0f)) ? (0f - step.y) : step.y, towardLevel ? 0f : (0f - step.x), 0f);
    }

    private void AdjustX(Vector3 eulerAngles)
    {
        Transform model = null;
        Vector3 childAngles = Vector3.zero;
        for (int i = 0; i < base.transform.childCount; i++)
        {
            Transform child = base.transform.GetChild(i);
            // Children whose name contains ShotPlayerModel are skipped and keep their rotation.
            if (child.name.Contains("ShotPlayerModel"))
            {
                model = child;
                continue;
            }
            // Canvas children get the same pitch but are not recorded in childAngles.
            if (base.transform.GetChild(i).name.Contains("Canvas"))
            {
                RectTransform canvas = child.GetComponent<RectTransform>();
                if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)
                {
                    // Without a gyroscope the step accumulates onto the current pitch and is then
                    // clamped; with one, the attitude pitch replaces it as a world rotation.
                    canvas.eulerAngles += new Vector3(eulerAngles.x, 0f, 0f);
                    canvas.eulerAngles = LimitAngle(canvas.eulerAngles);
                }
                else
                {
                    canvas.rotation = Quaternion.Euler(new Vector3(LimitAngle(eulerAngles).x, 0f, 0f));
                }
                continue;
            }
            if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)
            {
                child.eulerAngles += new Vector3(eulerAngles.x, 0f, 0f);
                child.eulerAngles = LimitAngle(child.eulerAngles);
            }
            else
            {
                child.rotation = Quaternion.Euler(new Vector3(LimitAngle(eulerAngles).x, 0f, 0f));
            }
            // Holds the world angles of the last other child; the frame number below is read from
            // it.
            childAngles = child.eulerAngles;
        }
        // Pitch maps to frames 0–20 with level at 10: 0 gives 10, 22.5 gives 5 and 45 gives 0; 359
        // gives 10, 327.5 gives 15 and 295 gives 20. With no such child, childAngles stays zero
        // and gives 10; a pitch in neither band, such as exactly 180, keeps 1.
        int frame = 1;
        if (childAngles.x >= 0f && childAngles.x <= DownAngle)
        {
            frame = (int)((DownAngle - childAngles.x) * 10f / DownAngle);
            Debug.Log("Down Angle:::" + childAngles.x + ":::" + frame);
        }
        else if (childAngles.x >= 360f - UpAngle && childAngles.x < 360f)
        {
            frame = 10 + (int)((360f - childAngles.x) * 10f / UpAngle);
            Debug.Log("Up Angle:::" + childAngles.x + ":::" + frame);
        }
        // Runs on every AdjustX call: once per frame without a gyroscope, and twice with one, the
        // second time from the attitude.
        GetComponent<ShotPlayerController>().CallCmdPlayFrame(frame);
        // Yaw goes on this root, while pitch went on the children above.
        if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)
        {
            base.transform.eulerAngles += new Vector3(0f, eulerAngles.y, 0f);
            return;
        }
        base.transform.rotation = Quaternion.Euler(new Vector3(0f, LimitAngle(eulerAngles).y, 0f));
    }

    /// <summary>
    /// Drops roll and clamps pitch into the two bands: 200 becomes 295 and 90 becomes 45, while 30
    /// and 330 pass unchanged. y is kept.
    /// </summary>
    private Vector3 LimitAngle(Vector3 eulerAngles)
    {
        Vector3 limited = eulerAngles;
        if (limited.x < 360f - UpAngle && limited.x > 180f)
        {
            limited.x = 360f - UpAngle;
        }
        else if (limited.x > DownAngle && limited.x < 180f)
        {
            limited.x = DownAngle;
        }
        return new Vector3(limited.x, limited.y, 0f);
    }

    public void PlayFrame(Animator anim, float frame)
    {
        Debug.Log(frame / 30f);
        // Normalized time frame/18 on layer 0, so frame 9 lands mid-clip.
        anim.Play("DownUp", 0, frame / 18f);
    }

    private void CameraRotationHandler()
    {
        // ConvertRotation maps the gyro quaternion into Unity's frame, and cameraBase re-applies
        // this object's startup rotation. AdjustX then splits the result into root yaw and child
        // pitch.
        Quaternion rot = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        AdjustX(rot.eulerAngles);
    }

    private void AttachGyro()
    {
        gyroEnabled = MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope;
        // Order matters: UpdateCalibration reads the rotation set by ResetBaseOrientation,
        // RecalculateReferenceRotation needs baseOrientation and calibration, and Init needs
        // referanceRotation and cameraBase.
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
        // Same formula as CameraRotationHandler, but both pitch and yaw go straight onto this root
        // before the scene is moved.
        Quaternion rotation = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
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
            // Both this flattened vector and the up axis have z = 0, so calibration is a turn
            // about z only, keeping just the heading.
            Vector3 facing = Input.gyro.attitude * -Vector3.forward;
            facing.z = 0f;
            if (facing == Vector3.zero)
            {
                // A direction straight along z flattens to zero and gives no heading, so no
                // calibration is applied.
                calibration = Quaternion.identity;
            }
            else
            {
                calibration = Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, facing);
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
                // Both vectors are horizontal, so cameraBase becomes a yaw-only turn.
                cameraBase = Quaternion.FromToRotation(Vector3.forward, forward);
            }
        }
        else
        {
            // AttachGyro takes this branch, so cameraBase is the rotation placed in the scene,
            // read before Init changes it.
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
        float yawChange = base.transform.eulerAngles.y - _cameraEulerAngleY;
        _sceneRoot.RotateAround(base.transform.position, Vector3.up, yawChange);
        // SceneRoot snaps back to the origin and this object shifts by the same amount, so their
        // offset is kept: SceneRoot at (2,0,5) and this object at (2,1,5) end at (0,0,0) and
        // (0,1,0).
        Vector3 shift = _sceneRoot.position * -1f;
        _sceneRoot.position = Vector3.zero;
        // A pure translation by shift, so MultiplyPoint just adds shift.
        Matrix4x4 translation = default(Matrix4x4);
        translation.SetColumn(0, new Vector4(1f, 0f, 0f, 0f));
        translation.SetColumn(1, new Vector4(0f, 1f, 0f, 0f));
        translation.SetColumn(2, new Vector4(0f, 0f, 1f, 0f));
        translation.SetColumn(3, new Vector4(shift.x, shift.y, shift.z, 1f));
        base.transform.position = translation.MultiplyPoint(base.transform.position);
        _cameraEulerAngleY = base.transform.eulerAngles.y;
    }
}
