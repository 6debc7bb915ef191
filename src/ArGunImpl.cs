/*
 * Connects the ArGun Bluetooth gun component to the game. It takes ArGun's search and connect
 * callbacks, keeps matching guns in GunDic and tracks the connected one. It passes key presses,
 * rocker values and connect or disconnect events to handlers added through ListenCallBack. A
 * search runs two coroutines: one resets and restarts the scan, and one waits for results and then
 * opens the list or the connect view. The license read from the gun or its name drives activation,
 * which sends a shop request and then either stores success in PlayerPrefs or opens the activation
 * view.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(ArGun))]
public class ArGunImpl : MonoBehaviour, ArGun.ISearch, ArGun.IConnect {
    /// <summary>
    /// 陀螺仪参数调整
    /// </summary>
    public GyroSettings GyroSettings;

    private IDSImpl m_IDSImpl;
    /// <summary>
    /// Falls back to DefaultIDSImpl when CreateArGunImpl supplied none or passed null.
    /// </summary>
    public IDSImpl IDSImpl {
        get {
            if (m_IDSImpl == null) {
                m_IDSImpl = new DefaultIDSImpl();
            }
            return m_IDSImpl;
        }
    }
    public PlatformType PlatformType { get; private set; }

    public bool SwitchFlag = true;

    public string ServerAddress = string.Empty;
    public string AppKey;
    public int CurrentVersion= 0;

    /// <summary>
    /// Holds only guns whose names start with an entry of GunIDs, keyed by device id; SearchGun
    /// clears it at the start of every search.
    /// </summary>
    public Dictionary<int, ArGunInfo> GunDic = new Dictionary<int, ArGunInfo>();

    private ArGun ArGun;
    public ArGunInfo ConnectedArGun = null;

    /// <summary>
    /// Raised with the id of each gun newly added to GunDic.
    /// </summary>
    public Action<int> OnNewDevice = null;
    public Action OnConnectedCB = null;
    private Action<KeyPressStruct> OnKeyPressCB = null;
    private Action<RollChangeStruct_FixedKeyValue> OnRollChangeCB = null;
    private Action m_OnDisConnectedCB;

    public float SearchTime = 3f;
	/// <summary>
	/// Connect sets this and ConnectDevice resets it to -1 after issuing the request, so -1 means
	/// no request is pending.
	/// </summary>
	private int WantToConId=-1;

	/// <summary>
	/// DelayTime and autoOpenPending are only changed in ListenSearchingResult and are never reset, so the
	/// list or connect view opens automatically at most once per component.
	/// </summary>
	private float DelayTime = 3f;
	private bool autoOpenPending = true;

    /// <summary>
    /// Name prefixes accepted by OnNewGun; it must be assigned before any gun is reported, because
    /// OnNewGun reads its Length.
    /// </summary>
    public string[] GunIDs = null;

    private bool withVibrate;
    private string license;
    /// <summary>
    /// Set in Awake, so when several instances exist the most recently awakened one wins.
    /// </summary>
    private static ArGunImpl m_instance;
    public static ArGunImpl Instance {
        get {
            return m_instance;
        }
    }

    /// <summary>
    /// Starts true and is overwritten once CheckGyroAvailable finishes, up to about five seconds
    /// after Awake.
    /// </summary>
    public bool DeviceSupportsGyroscope = true;



    void Awake() {
        m_instance = this;
        DontDestroyOnLoad(gameObject);

        ArGun = gameObject.GetComponent<ArGun>();
        if (ArGun == null) {
            ArGun = gameObject.AddComponent<ArGun>();
        }
        ArGun.search_callback = this;
        ArGun.connect_callback = this;
        ConnectedArGun = null;

        // Requires a child named "Camera" that carries a Camera component.
        uiCam = transform.Find("Camera").GetComponent<Camera>();

        // A missing key defaults to 1, so SwitchFlag stays true until a successful activation
        // writes 0.
        SwitchFlag = PlayerPrefs.GetInt("SwitchFalg",1) ==1;

        StartCoroutine(CheckGyroAvailable());

        MakeStateInfo();
    }

    /// <summary>
    /// Instantiating the prefab runs Awake on its ArGunImpl, which sets Instance, so the
    /// assignments below land on the new object; the prefab loaded from "ArGun" must carry this
    /// component.
    /// </summary>
    public static void CreateArGunImpl(string AppKey, int version, IDSImpl idsImpl) {
        GameObject goArGun = GameObject.Instantiate(Resources.Load<GameObject>("ArGun"));
        goArGun.name = "ArGun";

        Instance.AppKey = AppKey;
        Instance.CurrentVersion = version;
        Instance.m_IDSImpl = idsImpl;
    }

    /// <summary>
    /// 打开激活界面
    /// </summary>
    /// <param name="onScanCDKResult"></param>
    public void OpenActiveView(Action<bool> onScanCDKResult) {
        InternalActiveHandle(license, onScanCDKResult);
    }

    /// <summary>
    /// 切换相机状态
    /// </summary>
    /// <param name="enable"></param>
    public void ChangeCameraState(bool enable) {
        uiCam.enabled = enable;
        // Enabling also limits rendering to the UI layer; disabling leaves the culling mask
        // unchanged.
        if (enable) {
             uiCam.cullingMask = 1 << LayerMask.NameToLayer("UI");
        }
    }

    /// <summary>
    /// 获取事件属性
    /// </summary>
    /// <param name="onConnectedCB"></param>
    /// <param name="onKeyPressCB"></param>
    /// <param name="onRollChangeCB"></param>
    public void ListenCallBack(Action onConnectedCB = null, Action<KeyPressStruct> onKeyPressCB = null, Action<RollChangeStruct_FixedKeyValue> onRollChangeCB = null, Action onDisConnectedCB = null) {
        // Handlers are combined into multicast delegates, so a handler registered twice runs twice
        // per event; each ReleaseCallBack call removes one registration.
        if (onConnectedCB != null) {
            OnConnectedCB += onConnectedCB;
        }

        if (onKeyPressCB != null) {
            OnKeyPressCB += onKeyPressCB;
        }

        if (onRollChangeCB != null) {
            OnRollChangeCB += onRollChangeCB;
        }

        if (onDisConnectedCB != null) {
            m_OnDisConnectedCB += onDisConnectedCB;
        }
    }

    /// <summary>
    /// 清楚事件属性
    /// </summary>
    /// <param name="onConnectedCB"></param>
    /// <param name="onKeyPressCB"></param>
    /// <param name="onRollChangeCB"></param>
    public void ReleaseCallBack(Action onConnectedCB = null, Action<KeyPressStruct> onKeyPressCB = null, Action<RollChangeStruct_FixedKeyValue> onRollChangeCB = null, Action onDisConnectedCB = null) {
        if (onConnectedCB != null) {
            OnConnectedCB -= onConnectedCB;
        }

        if (onKeyPressCB != null) {
            OnKeyPressCB -= onKeyPressCB;
        }

        if (onRollChangeCB != null) {
            OnRollChangeCB -= onRollChangeCB;
        }

        if (onDisConnectedCB != null)
        {
            m_OnDisConnectedCB -= onDisConnectedCB;
        }
    }


    public void OnCleanGuns() {
    }

    /// <summary>
    /// Only a successful connection to an id already in GunDic has any effect; failures and unknown
    /// ids are ignored.
    /// </summary>
    public void OnConnectState(int id, bool is_succ, bool withVibrate,string license) {
        if (is_succ) {
            if (GunDic.ContainsKey(id)) {
                ConnectedArGun = GunDic[id];
                Debug.Log("已经连接上蓝牙枪");


                this.withVibrate = withVibrate;

                // With no license from the device, a name such as "SuperAR_LM0A7" yields license
                // "LM0A7" and PlatformType XiaoC; other names leave both as they were.
                if (string.IsNullOrEmpty(license)) {
                    string deviceName = GunDic[id].name;
                    if (deviceName.StartsWith("SuperAR_LM0A")) {
                        this.license = deviceName.Substring("SuperAR_".Length);
                        this.PlatformType = PlatformType.XiaoC;
                    }
                } else {
                    this.license = license;
                }
                // Hides the UI camera, notifies connect handlers, then closes the searching view.
                ChangeCameraState(false);
                if (OnConnectedCB != null) {
                    OnConnectedCB();
                }

                UGUIViewManager.Instance.CloseView(UGUIViewType.Searching);

            }
        } else {

        }
    }

    public void OnKeyPress(bool press, int value) {
        Debug.Log("收到按键信息：" + press + "  " + value);

        KeyPressStruct keyPressData = new KeyPressStruct() {
            PressFalg = press,
            KeyValue = (GunBoardKey)value
        };

        if (OnKeyPressCB != null) {
            OnKeyPressCB(keyPressData);
        }
    }

    public void OnNewGun(ArGunInfo gun) {
        Debug.Log("找到新设备:" + gun.name + " " + gun.id);
        if (!GunDic.ContainsKey(gun.id)) {
            string deviceType = string.Empty;
            // The first matching prefix wins; names matching none are dropped without notifying
            // anyone.
            for (int i = 0; i < GunIDs.Length; i++) {
                if (gun.name.StartsWith(GunIDs[i])) {
                    deviceType = GunIDs[i];
                    break;
                }
            }
            if (deviceType != string.Empty) {
                GunDic.Add(gun.id, gun);
                if (OnNewDevice != null) {
                    OnNewDevice(gun.id);
                }

                Debug.Log("找到蓝牙枪:" + gun.name + " " + deviceType +" "+ (gun.name == deviceType));
            }
        } else {
            Debug.Log("已经包含设备:" + gun.name);
        }
    }

    public void OnRockerChange(uint rid, float value) {
        // Maps the 0..1 reading to -1..1 and zeroes a ±0.1 dead zone: 0.52 gives 0.04 and then 0,
        // 0.8 gives 0.6, and 0 gives -1.
        value = (value - 0.5f )*2;
        if (value <= 0.1f && value >= -0.1f) {
            value = 0;
        }

        RollChangeStruct_FixedKeyValue rollChangeData = new RollChangeStruct_FixedKeyValue() {
            RollKey = (GunBoardRollKey)((int)rid),
            KeyValue = value
        };

        if (OnRollChangeCB != null) {
            OnRollChangeCB(rollChangeData);
        }
    }


    public void Vibrate(float power, float duration) {
        // A non-positive power or duration does nothing.
        if (power <= 0 || duration <= 0) {
            return;
        }

        // Guns without vibration fall back to the phone's own vibration, which ignores power and
        // duration.
        if (withVibrate) {
            if (ConnectedArGun != null) {
                // Cancels any pending stop so the new duration replaces it: a 1 s call followed
                // half a second later by a 2 s call keeps vibrating until 2 s after the second
                // call.
                StopCoroutine("StopVibrate");

                ArGun.vibration(ConnectedArGun.id, power);
                if (power != 0) {
                    StartCoroutine("StopVibrate", duration);
                }
            }
        } else {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Started by name so that Vibrate can cancel it with StopCoroutine(string).
    /// </summary>
    IEnumerator StopVibrate(float duration) {
        yield return new WaitForSeconds(duration);

        if (ConnectedArGun != null) {
            ArGun.vibration(ConnectedArGun.id, 0);
        }
    }




    /// <summary>
    /// Ids not in GunDic are only logged; a connected gun is disconnected first and the new one is
    /// requested in the same call.
    /// </summary>
    public void Connect(int id) {
        if (GunDic.ContainsKey(id)) {
            WantToConId = id;
            Debug.Log("开始连接设备:" + GunDic[id].name);

			if (ConnectedArGun != null) {
				Debug.Log("先断开设备:" + ConnectedArGun.name);
				this.DisConnect(ConnectedArGun.id);				
			}

			ConnectDevice(WantToConId);

        } else {
            Debug.Log("设备不存在:" + id);
        }
    }


	void ConnectDevice(int id) {
        if (id == -1)
        {
            return;
        }
        this.ArGun.connectDevice(id);
        WantToConId = -1;
	}
		

    /// <summary>
    /// Clears ConnectedArGun at once, without waiting for OnDisconnectState.
    /// </summary>
    public void DisConnect(int id) {
        Debug.Log("断开设备连接" + id);
        ArGun.disconnectDevice(id);
        ConnectedArGun = null;
    }


    protected void OnDestroy() {
    }


    /// <summary>
    /// Clears ConnectedArGun only when its id matches, but runs the disconnect handlers for any
    /// successful disconnect.
    /// </summary>
    public void OnDisconnectState(int id, bool is_succ) {
        if (is_succ) {
            Debug.Log("连接断开，请重新开始战斗");
            if (ConnectedArGun != null && ConnectedArGun.id == id) ConnectedArGun = null;

            if (m_OnDisConnectedCB != null)
            {
                m_OnDisConnectedCB();
            }
        }
    }

    public void OnBatteryChange(int value) {
    }

    /// <summary>
    /// 开始查找蓝牙枪
    /// </summary>
    internal void StartSearchBLE() {
        StartCoroutine(SearchGun());
        StartCoroutine(ListenSearchingResult());
    }

    /// <summary>
    /// Clears the found guns and stops any scan, waits 1 s, disconnects the current gun if one is
    /// connected, then waits 1 s more only in that case; the scan therefore starts 1 s after the
    /// call, or 2 s when a gun was connected.
    /// </summary>
    IEnumerator SearchGun() {

        int waitingSecond = 1;
        GunDic.Clear();
        ArGun.clearGuns();
        ArGun.stopSearch();

        Debug.Log("开始查找设备，是否有连接设备。" + (ConnectedArGun != null));

        yield return new WaitForSeconds(waitingSecond);
        waitingSecond = 0;
        if (ConnectedArGun != null) {
            DisConnect(ConnectedArGun.id);
            waitingSecond = 1;
        }
        yield return new WaitForSeconds(waitingSecond);
        ArGun.startSearch();
    }


    /// <summary>
    /// 开启版本检查
    /// </summary>
    public void StartArGun() {
        // Only opens the VersionUpdate view; it does not itself call StartSearchBLE.
        UGUIViewManager.Instance.OpenView(UGUIViewType.VersionUpdate, true, true);
    }


    IEnumerator ListenSearchingResult() {
        while (true) {
            yield return null;


            if (Instance.GunDic.Count > 0 && autoOpenPending) {
                // Counts down only on frames where GunDic is non-empty, so the view opens after
                // about 3 s of accumulated frame time with at least one gun found.
                DelayTime -= Time.deltaTime;
                if (DelayTime <= 0) {
                    autoOpenPending = false;
                    // More than one gun opens the list so the player can choose; exactly one is
                    // connected directly through the Searching view.
                    if (GunDic.Count > 1) {

                        BLEList list = UGUIViewManager.Instance.OpenView(UGUIViewType.List, true, true) as BLEList;
                        list.ShowList();
                    } else {
                        //打开连接页面
                        foreach (KeyValuePair<int, ArGunInfo> item in Instance.GunDic) {
                            Searching searching = UGUIViewManager.Instance.OpenView(UGUIViewType.Searching, true, true) as Searching;
                            searching.ConnectBLE(item.Key);

                            break;
                        }
                    }

                    ArGun.stopSearch();
                }
            }
        }
    }


	/// <summary>
	/// Reads the attitude before enabling the gyro, then polls once per frame for up to 5 s of
	/// frame time; any change marks the gyroscope as supported, and no change in that time marks it
	/// unsupported.
	/// </summary>
	private IEnumerator CheckGyroAvailable () {
		float waitingTime = 0;
		bool supportTemp = false;
		Quaternion gyroData = Input.gyro.attitude;
		Input.gyro.enabled = true;
		while (waitingTime < 5) {
			waitingTime += Time.deltaTime;
			yield return null;
			if (!Input.gyro.attitude.Equals(gyroData)) {
				supportTemp = true;
				break;
			}
		}
		DeviceSupportsGyroscope = supportTemp;
	}






	/// <summary>
	/// license激活
	/// </summary>
	/// <param name="license"></param>
	/// <param name="onScanCDKResult"></param>
	private void InternalActiveHandle(string license, Action<bool> onScanCDKResult) {
		// A non-empty license requires ConnectedArGun, because its name is sent as uuid; an empty
		// license skips the request and takes the failure path, which opens the activation view.
		if (!string.IsNullOrEmpty(license)) {
			Dictionary<string, string> dic = new Dictionary<string, string>() {
			{"OPType",((int)MESSAGE_ID.REQ_SHOP).ToString() },
			{"keyCategory","1"},
			{"uuid",Instance.ConnectedArGun.name},
			{ "appKey",Instance.AppKey},
			{ "platform",1.ToString()},
			{ "code",license}
		};

			Message msg = new Message(MESSAGE_ID.REQ_SHOP, MESSAGE_ID.RES_SHOP, "Shop.aspx", dic, (m) => {
				Debug.Log("Result:" + m.Result);
				if (m.Result == RESULT_TYPE.SUCCESS) {
					OnInternalActiveBackHandle(true, onScanCDKResult);
				} else {
					OnInternalActiveBackHandle(false, onScanCDKResult);
				}
				return true;
			});

			msg.NeedNetWork = true;
			MessageManager.Instance.Send(msg);
		} else {
			OnInternalActiveBackHandle(false, onScanCDKResult);
		}
	}


	/// <summary>
	/// 激活回调
	/// </summary>
	/// <param name="isSuccessed"></param>
	/// <param name="onScanCDKResult"></param>
	private void OnInternalActiveBackHandle(bool isSuccessed, Action<bool> onScanCDKResult) {
		// On failure, turns the UI camera on and hands onScanCDKResult to ActiveView; on success,
		// shows a popup, stores SwitchFlag as false under "SwitchFalg" and calls
		// onScanCDKResult(true), which must not be null here.
		if (!isSuccessed) {
			ChangeCameraState(true);
            ActiveView activeUI = UGUIViewManager.Instance.OpenView(UGUIViewType.ActiveView, true, true) as ActiveView;
			activeUI.SetCb(onScanCDKResult);

		} else {
			UGUIViewManager.Instance.PopupView("Activation success!", 1f);
			Instance.SwitchFlag = false;
			PlayerPrefs.SetInt("SwitchFalg", 0);
			PlayerPrefs.Save();
			onScanCDKResult(true);
		}
	}


    private GameObject BleState;
    private GameObject BleState_Break;
    private GameObject BleState_Connected;

    /// <summary>
    /// Builds the connection indicator from the BLEState prefab under the "ARGunUIRoot" child, with
    /// children "Break" and "Connected"; it starts hidden.
    /// </summary>
    void MakeStateInfo() {
        Transform parent = transform.Find("ARGunUIRoot");
        BleState = GameObject.Instantiate(Resources.Load<GameObject>("BLEState"));
        RectTransform rt = (RectTransform)BleState.transform;
        rt.SetParent(parent);
        rt.anchoredPosition3D = Vector3.zero;
        rt.localScale = Vector3.one;

        BleState_Break = rt.Find("Break").gameObject;
        BleState_Connected = rt.Find("Connected").gameObject;

        BleState.SetActive(false);


    }

    public void ShowBLEState(bool show) {
        BleState.SetActive(show);

        // Refreshes the indicator immediately so it is correct on the frame it appears; hiding
        // leaves the camera as it was.
        BleStateMonitor();
        if (show) {
            ChangeCameraState(show);
        }
    }

    /// <summary>
    /// Runs every frame from Update so the indicator follows ConnectedArGun.
    /// </summary>
    void BleStateMonitor() {
        // Does nothing while the indicator is hidden.
        if (BleState.activeSelf) {
            bool disconnected = ConnectedArGun == null;
            BleState_Break.SetActive(disconnected);
            BleState_Connected.SetActive(!disconnected);
        }
    }

    void Update() {
		BleStateMonitor();
    }

	private Camera uiCam;
}
