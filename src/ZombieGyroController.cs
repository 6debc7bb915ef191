/*
 * Tilts and turns a player rig from device motion. Awake snapshots the gyroscope into calibration
 * and reference rotations, aligns the rig, and re-centres SceneRoot on the origin around it. Each
 * Update sends pitch and yaw to AdjustX. On devices without a gyroscope these come as per-frame
 * accelerometer deltas; otherwise they come as a calibrated absolute attitude. AdjustX pitches the
 * children within clamped limits, turns the pitch into a frame index for ZombiePlayerController
 * and yaws the rig itself.
 */
using UnityEngine;
public class ZombieGyroController : MonoBehaviour
{
    private bool gyroEnabled;
    private float _cameraEulerAngleY;
    /// <summary>
    /// Each update moves the filtered value halfway toward the new reading. Example: filtered x 0
    /// with reading 72 becomes 36, then 54.
    /// </summary>
    private float LowPassFilterFactor = 0.5f;
    Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
    Quaternion cameraBase = Quaternion.identity;
    Quaternion calibration = Quaternion.identity;
    Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
    Quaternion baseOrientationRotationFix = Quaternion.identity;
    Quaternion referanceRotation = Quaternion.identity;

    public float speed = 50.0f;
    private Vector3 lowPassValue = Vector3.zero;
    private Transform _sceneRoot;
    private Transform _camera;

    /// <summary>
    /// Pitch limits in degrees. Down allows 0 to 45 and up allows 295 to 360; LimitAngle and the
    /// frame mapping both use them.
    /// </summary>
    private float DownAngle = 45f;//45
    private float UpAngle = 65f;//65


    protected void Awake()
    {
        AttachGyro();//陀螺仪
    }
    protected void Update()
    {
        Vector3 rotation = Vector3.zero;
        // With a gyroscope this branch is skipped, so rotation stays zero and the gyro call later
        // in the same frame sets the final pose.
        if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)//如果 Accelerometer 可用
        {
            //只有前后 设备前倾-设备后倾，如果没有返回则表示不没有
            rotation = LowPassFilterAccelerometer();

        }

        rotation = new Vector3(rotation.x, -(rotation.y), 0);

        AdjustX(rotation);
        if (!gyroEnabled)
        {
            return;
        }

        CameraRotationHandler();
    }

    Vector3 GetAmplifyAccelerometer()
    {
        return Input.acceleration * 360;
    }

    Vector3 LowPassFilterAccelerometer()
    {
        bool isChanged = false;//最大左右偏移
        Vector3 rawValue = GetAmplifyAccelerometer();
        // Set when the x reading keeps its sign but has shrunk below the filtered value. The yaw
        // delta is then zeroed, so only outward tilt turns the rig.
        if ((rawValue.x > 0 && lowPassValue.x > 0 && lowPassValue.x > rawValue.x) || (rawValue.x < 0 && lowPassValue.x < 0 && lowPassValue.x < rawValue.x))
        {
            isChanged = true;
        }
        Vector3 filteredValue = Vector3.Lerp(lowPassValue, GetAmplifyAccelerometer(), LowPassFilterFactor);
        Vector3 value = filteredValue - lowPassValue;
        lowPassValue = filteredValue;

        // Returns deltas, not angles. Pitch is the change in filtered y, negated when filtered z
        // is not positive. Yaw is minus the change in filtered x, or 0 when isChanged.
        Vector3 rotation = new Vector3(filteredValue.z > 0 ? value.y : -value.y, isChanged ? 0 : -value.x, 0);

        return rotation;
    }
    void AdjustX(Vector3 eulerAngles)//旋转
    {
        var tmp = eulerAngles;
        Transform childTran;
        Vector3 childAngle = Vector3.zero;
        for (int i = 0; i < transform.childCount; i++)
        {
            childTran = transform.GetChild(i);
            if (childTran.name.Contains("ZombiePlayerModel"))
            {
                continue;
            }
            if (transform.GetChild(i).name.Contains("Canvas"))
            {
                var tranRect = childTran.GetComponent<RectTransform>();
                if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)//和陀螺仪有关系
                {
                    tranRect.eulerAngles += new Vector3(tmp.x, 0, 0);
                    tranRect.eulerAngles = LimitAngle(tranRect.eulerAngles);
                }
                else
                {
                    var limitedAngles = LimitAngle(eulerAngles);
                    var rot = Quaternion.Euler(new Vector3(limitedAngles.x, 0, 0));
                    tranRect.rotation = rot;
                }
            }
            else//oldstyle
            {
                if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)//和陀螺仪有关系
                {
                    childTran.eulerAngles += new Vector3(tmp.x, 0, 0);
                    childTran.eulerAngles = LimitAngle(childTran.eulerAngles);
                }
                else
                {
                    var limitedAngles = LimitAngle(eulerAngles);
                    var rot = Quaternion.Euler(new Vector3(limitedAngles.x, 0, 0));
                    childTran.rotation = rot;
                }
                childAngle = childTran.eulerAngles;

            }
        }
        // Maps pitch from the last non-Canvas child to a frame. From 0 to 45, (45-x)*10/45 gives
        // 10 at 0 and 0 at 45. From 295 to 359, 10+(360-x)*10/65 gives 20 at 295. Any other pitch
        // keeps 1.
        int tmpFram = 1;
        if (childAngle.x >= 0 && childAngle.x <= DownAngle)
        {
            tmpFram = (int)((DownAngle - childAngle.x) * 10 / DownAngle);
        }
        else if (childAngle.x >= (360 - UpAngle) && childAngle.x < 360)
        {
            tmpFram = 10 + (int)((360 - childAngle.x) * 10 / UpAngle);
        }
        GetComponent<ZombiePlayerController>().CallCmdPlayFrame(tmpFram);

        // Accelerometer mode adds the yaw delta to the rig. Gyro mode sets yaw absolutely and
        // drops pitch and roll.
        if (!MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope)//和陀螺仪有关系
        {
            transform.eulerAngles += new Vector3(0, tmp.y, 0);
        }
        else
        {
            var limitedAngles = LimitAngle(eulerAngles);
            var rot = Quaternion.Euler(new Vector3(0, limitedAngles.y, 0));
            transform.rotation = rot;

        }
    }

    /// <summary>
    /// Clamps pitch into the allowed bands: 100 becomes 45, 200 becomes 295, and 30 or 300 pass
    /// through. z is always cleared.
    /// </summary>
    Vector3 LimitAngle(Vector3 eulerAngles)
    {
        var tmp = eulerAngles;

        if (tmp.x < (360 - UpAngle) && tmp.x > 180)
        {
            tmp.x = 360 - UpAngle;
        }
        else if (tmp.x > DownAngle && tmp.x < 180)
        {
            tmp.x = DownAngle;
        }
        return new Vector3(tmp.x, tmp.y, 0);
    }
    public void PlayFrame(Animator anim, float frame)
    {
        Debug.Log(frame / 30);
        // Dividing by 18 turns the frame into normalized time on layer 0, so frame 9 starts DownUp
        // at its midpoint.
        anim.Play("DownUp", 0, frame / 18);
    }
    void CameraRotationHandler()
    {
        // The attitude is corrected by the reference rotation from Awake, converted to Unity's
        // handedness, and expressed relative to the rig's starting rotation.
        var q = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        AdjustX(q.eulerAngles);

    }
    /// <summary>
    /// Order matters: calibration reads the fix set by ResetBaseOrientation, the reference rotation
    /// needs both baseOrientation and calibration, and Init needs cameraBase and the reference
    /// rotation.
    /// </summary>
    void AttachGyro()//陀螺仪
    {
        gyroEnabled = MonoSingleton<AppManager>.Instance.DeviceSupportsGyroscope;
        ResetBaseOrientation();
        UpdateCalibration(true);
        UpdateCameraBaseRotation(false);
        RecalculateReferenceRotation();
        Init();
    }
    void OnGUI()
    {
    }
    void Init()
    {
        var q = cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix());
        transform.eulerAngles = new Vector3(q.eulerAngles.x, q.eulerAngles.y, 0);
        _camera = Camera.main.transform;
        _sceneRoot = GameObject.Find("SceneRoot").transform;
        MoveSceneWhenCameraRotate();
    }
    private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            var fw = (Input.gyro.attitude) * (-Vector3.forward);
            fw.z = 0;
            if (fw == Vector3.zero)
            {
                calibration = Quaternion.identity;
            }
            else
            {
                calibration = (Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fw));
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
            var fw = transform.forward;
            fw.y = 0;
            if (fw == Vector3.zero)
            {
                cameraBase = Quaternion.identity;
            }
            else
            {
                cameraBase = (Quaternion.FromToRotation(Vector3.forward, fw));
            }
        }
        else
        {
            cameraBase = transform.rotation;
        }
    }
    static Quaternion ConvertRotation(Quaternion q)
    {
        // Converts the gyroscope's handedness to Unity's; negating z and w equals negating x and
        // y.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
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
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }

    private void MoveSceneWhenCameraRotate()
    {
        // On the first call _cameraEulerAngleY is 0, so the scene turns by the rig's full yaw
        // around the rig.
        var deltaY = transform.eulerAngles.y - _cameraEulerAngleY;
        _sceneRoot.RotateAround(transform.position, Vector3.up, deltaY);

        // Moves the scene root to the origin and shifts the rig by the same offset, keeping their
        // relative placement. Example: root at (2,0,5) and rig at (3,0,5) end at the origin and
        // (1,0,0).
        Vector3 moveDir = _sceneRoot.position * -1;

        Vector3 zeroPoint = new Vector3(0, 0, 0);
        _sceneRoot.position = zeroPoint;
        Matrix4x4 move = new Matrix4x4();
        move.SetColumn(0, new Vector4(1, 0, 0, 0));
        move.SetColumn(1, new Vector4(0, 1, 0, 0));
        move.SetColumn(2, new Vector4(0, 0, 1, 0));
        move.SetColumn(3, new Vector4(moveDir.x, moveDir.y, moveDir.z, 1));
        transform.position = move.MultiplyPoint(transform.position);

        _cameraEulerAngleY = transform.eulerAngles.y;
    }
}
