/*
 * Rotates the attached object from device motion, using the gyroscope attitude where the device
 * has one and filtered accelerometer changes otherwise. Start waits two seconds and then calls
 * AttachGyro, which stores a horizontal calibration and a camera heading and combines them into
 * referanceRotation. After that, Update either slerps toward the corrected attitude or, with
 * IsLockAngle, applies each frame's rotation change within angle limits. When IsLerpControler is
 * set, Update does nothing and FixedUpdate instead applies the change as torque on the Rigidbody.
 * Awake stores the component in the static Instance.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class UniGyroController : MonoBehaviour {

    #region Properties
    public static UniGyroController Instance
    {
        get
        {
            return instance;
        }
    }

    public Vector3 SimulateAngle = Vector3.zero;
    public Quaternion SimulateQu = Quaternion.identity;

    Quaternion GyroAttitude
    {
        get
        {
            gyroRot = Input.gyro.attitude;

            return gyroRot;
        }
    }
    /// <summary>
    /// Returns this frame's change in attitude as Euler angles. As long as previousAttitude still
    /// equals identity, the change is zero. Angles above 180 become negative, so 350 turns into
    /// -10.
    /// </summary>
    Vector3 RotationRate
    {
        get
        {
            if (!ArGunImpl.Instance.DeviceSupportsGyroscope)
            {
                return LowPassFilterAccelerometer();
            }
            Quaternion q = GyroAttitude;
            if (object.Equals(previousAttitude, Quaternion.identity))
            {
                previousAttitude = q;
            }
            Quaternion eulerVelocity = Quaternion.Inverse(previousAttitude) * q;
            previousAttitude = q;
            
            Vector3 euler = eulerVelocity.eulerAngles;
          
            if (euler.x>180)
            {
                euler.x = euler.x - 360;
            }
           
            if (euler.y>180)
            {
                euler.y = euler.y - 360;
            }
            
            
            return euler;
        }
    }
    const float waitTime = 2f;
   
    #endregion
   
    public GyroSettings GyroSettings;


    #region Nonpublic Ver
    readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
    Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
    Quaternion baseOrientationRotationFix = Quaternion.identity;
    Quaternion calibration = Quaternion.identity;
    Quaternion cameraBase = Quaternion.identity;
    readonly Quaternion landscapeLeft = Quaternion.Euler(0, 0, -90);
    readonly Quaternion landscapeRight = Quaternion.Euler(0, 0, 90);
    Quaternion referanceRotation = Quaternion.identity;
    readonly Quaternion upsideDown = Quaternion.Euler(0, 0, 180);
    Quaternion previousAttitude = Quaternion.identity;
    StringBuilder sb = new StringBuilder();
    Vector3 angle = Vector3.zero;
    bool gyroEnabled;
    const float lowPassFilterFactor = 0.2f;
    static UniGyroController instance = null;
    Quaternion gyroRot;
    Vector3 defaultEuler;
    float LowPassFilterFactor;
    #endregion


	#region
	void Awake()
	{
		instance = this;
	}
	#endregion
    #region Start & Update
    // Use this for initialization
    protected IEnumerator Start () {
        defaultEuler = transform.eulerAngles;
        // (1/30)/1 gives a factor of about 0.033, which is separate from the 0.2 constant used by
        // the slerp in Update.
        LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
        // Seeds the filter with the current reading so the first filtered change does not jump
        // from zero.
        lowPassValue = GetAmplifyAccelerometer();
        if (this.GyroSettings.IsLerpControler)
        {
            _cacheRigidbody = GetComponent<Rigidbody>();
            if (_cacheRigidbody == null)
            {
                Debug.LogError("Spaceship has no rigidbody - the thruster scripts will fail. Add rigidbody component to the spaceship.");
            }
        }
        // gyroEnabled stays false until this wait ends, so Update leaves the rotation alone until
        // then.
        yield return new WaitForSeconds(waitTime);
        AttachGyro();
    }

    private float AccelerometerUpdateInterval = 1.0f / 30.0f;
    private float LowPassKernelWidthInSeconds = 1.0f;
    Vector3 lowPassValue = Vector3.zero;
    public float RotSpeed = 0.0001f;

	protected void Update()
	{
        if (this.GyroSettings.IsLerpControler)
        {
            return;
        }
        if (gyroEnabled)
        {
            if (this.GyroSettings.IsLockAngle)
            {
                RotationHandle();
            }
            else
            {
                if ( !ArGunImpl.Instance.DeviceSupportsGyroscope)
                {
                    AccelerateUpdate();
                }
                else
                {
                    // Each frame moves 20% of the remaining angle toward cameraBase applied to the
                    // converted, recalibrated attitude, so how fast it settles depends on the
                    // frame rate.
                    transform.rotation = Quaternion.Slerp(transform.rotation, cameraBase * (ConvertRotation(referanceRotation * GyroAttitude) * GetRotFix()), lowPassFilterFactor);
                }
            }
        }
	}
    public Vector3 rotationRate;
    [Range(-1, 1)]
    public float xAxiu;
    float pitch;
    float yaw;
    float rotY;
    float rotX;
    void RotationHandle()
    {
        rotationRate = RotationRate;

        // Pitch and yaw are measured from GyroControlOffset and mapped into -180..180 so they can
        // be compared with the limits.
        pitch = transform.eulerAngles.x - GyroSettings.GyroControlOffset.x;
        yaw = transform.eulerAngles.y - GyroSettings.GyroControlOffset.y;

        if (pitch > 180)
        {
            pitch = pitch - 360;
        }
        if (yaw > 180)
        {
            yaw = yaw - 360;
        }

        float tmpX = -rotationRate.x + pitch;
        float tmpY = -rotationRate.y + yaw;


        // tmpY is the yaw after this frame's change. For example, with a limit of 8, a yaw of -6
        // and rate.y of 3 give tmpY = -9, so the yaw change is dropped.
        if ((rotationRate.y > 0 && tmpY < -GyroSettings.LeftRightLimitAngle) || (rotationRate.y < 0 && tmpY > GyroSettings.LeftRightLimitAngle))
        {
            rotY = 0;
        }
        else
        {
            rotY = rotationRate.y;
        }

      if ((rotationRate.x < 0 && (tmpX > GyroSettings.UpDownLimitAngle + defaultEuler.x) && pitch > 0) || (rotationRate.x > 0  && (tmpX < defaultEuler.x- GyroSettings.UpDownLimitAngle) && pitch < 360))
        {
            rotX = 0;
        }
        else
        {
            rotX = rotationRate.x;
        }

        transform.Rotate(new Vector3(-rotX, -rotY, 0));

        // Clears the roll that the two-axis Rotate can build up.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x,transform.rotation.eulerAngles.y,0);
     
        
    }
    #endregion


    public Vector3 GyroVal;
   

    private void AttachGyro()
    {
        gyroEnabled = true;

        ResetBaseOrientation();
        UpdateCalibration(true);
        UpdateCameraBaseRotation(true);
        RecalculateReferenceRotation();
    }

    /// <summary>
    /// Negating z and w describes the same rotation as negating x and y, which mirrors the
    /// attitude's handedness.
    /// </summary>
    private static Quaternion ConvertRotation(Quaternion q) {
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    private void DetachGyro() {
        gyroEnabled = false;
    }

    private Quaternion GetRotFix() {
            return Quaternion.identity;
    }

    private void RecalculateReferenceRotation() {
        // Multiplying the attitude by this undoes first the calibration and then the base
        // orientation.
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }

    private void ResetBaseOrientation() {
        baseOrientationRotationFix = this.GetRotFix();
        baseOrientation = baseOrientationRotationFix * baseIdentity;
    }

    private void UpdateCalibration(bool onlyHorizontal) {
        if (onlyHorizontal) {
            // Projects the device's backward axis onto the attitude's XY plane. When the device
            // points straight along z the projection is zero, and identity is used because
            // FromToRotation cannot take a zero vector.
            var fw = (GyroAttitude) * (-Vector3.forward);
            fw.z = 0;
            if (fw == Vector3.zero) {
                calibration = Quaternion.identity;
            } else {
                calibration = (Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fw));
            }
        } else {
            calibration = GyroAttitude;
        }
    }

    private void UpdateCameraBaseRotation(bool onlyHorizontal) {
        if (onlyHorizontal) {
            // Keeps only the horizontal heading of the object. Looking straight up or down gives a
            // zero vector and falls back to identity.
            var fw = transform.forward;
            fw.y = 0;
            if (fw == Vector3.zero) {
                cameraBase = Quaternion.identity;
            } else {
                cameraBase = Quaternion.FromToRotation(Vector3.forward, fw);
            }
        } else {
            cameraBase = transform.rotation;
        }
    }
  
   
    #region Accelerator
    void AccelerateUpdate()
    {
        rotationRate = LowPassFilterAccelerometer();
        
        pitch = transform.eulerAngles.x;
        yaw = transform.eulerAngles.y;

        if (pitch > 180)
        {
            pitch = pitch - 360;
        }
        if (yaw > 180)
        {
            yaw = yaw - 360;
        }

        rotY = rotationRate.y;

        rotX = rotationRate.x;

        transform.Rotate(new Vector3(-rotX, -rotY, 0));

        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);


    }
    /// <summary>
    /// Scales acceleration by 360, moves the filtered value about 3.3% toward it, and returns the
    /// filtered change. For example, from zero with a reading of x = 36, the filtered x becomes 1.2
    /// and the output is (0, -1.2, 0). The y output is zeroed when the new x has the same sign as
    /// the filtered x but is smaller in size.
    /// </summary>
    private Vector3 LowPassFilterAccelerometer()
    {
        bool isRollGreatThan90 = false;
        Vector3 result = GetAmplifyAccelerometer();
        if ((result.x > 0 && lowPassValue.x > 0 && lowPassValue.x > result.x) || (result.x < 0 && lowPassValue.x < 0 && lowPassValue.x < result.x))
        {
            isRollGreatThan90 = true;
        }
        Vector3 mostValue = Vector3.Lerp(lowPassValue, result, LowPassFilterFactor);
        Vector3 lowPassDelta = mostValue - lowPassValue;
        lowPassValue = mostValue;
        return new Vector3(mostValue.z > 0 ? lowPassDelta.y : -lowPassDelta.y, isRollGreatThan90 == true ? 0 : -lowPassDelta.x, 0);
    }
    private Vector3 GetAmplifyAccelerometer()
    {
        return Input.acceleration * 360;
    }
    #endregion
    #region Thruster controler
    public float yawRate = 30.0f;
    public float rollRate = 100.0f;
    public float pitchRate = 100.0f;
    private Rigidbody _cacheRigidbody;
    public bool GyroEnable = true;
    Vector3 CurrentAcceleValue=Vector3.zero;
    void FixedUpdate()
    {
        if (this.GyroSettings.IsLerpControler)
        {
            rotationRate = RotationRate;
            // Torque is scaled by mass so that the turning response does not depend on how heavy
            // the body is.
            _cacheRigidbody.AddRelativeTorque(new Vector3(0.0f, -rotationRate.y * yawRate * _cacheRigidbody.mass, 0.0f));
            _cacheRigidbody.AddRelativeTorque(new Vector3(-rotationRate.x * pitchRate * _cacheRigidbody.mass, 0.0f, 0.0f));
        }
    }
    #endregion
}

/// <summary>
/// Serializable so these limits, which are in degrees, can be set in the Inspector.
/// </summary>
[System.Serializable]
public class GyroSettings
{
    public bool IsLockAngle;
    public bool IsLerpControler;
    public Vector3 GyroControlOffset;
    public float UpDownLimitAngle = 5f;
    public float LeftRightLimitAngle = 8f;
}
