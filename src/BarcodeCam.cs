/*
 * Shows the device camera in an ActiveView, reads QR codes from it with ZXing and sends the
 * decoded text as an activation code for the connected gun. Play creates and starts the
 * WebCamTexture. GetWh, started from OnEnable, waits for real frames before setting W and H, and
 * Update decodes only after that. On success ActiveSuccess runs after 1.5 s; on failure the tips
 * are hidden and scanning resumes after 1.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZXing;

public class BarcodeCam : MonoBehaviour {
    private Color32[] c;
    private WebCamTexture camTexture;
    private int H;
    private int W;
    private BarcodeReader barcodeReader;

    private int setOff;

	bool isScanf = false;
	private ActiveView ActiveView;
	void Start()
	{
		isScanf = false;
        // Square requested camera size: 300 on Android models whose name contains "HUAWEI", 460
        // elsewhere.
        if (Application.platform == RuntimePlatform.Android && SystemInfo.deviceModel.Contains("HUAWEI")) 
        { setOff = 300;
        }
        else {
            setOff = 460;
        }
    }

	void OnEnable()
    {
        if (camTexture != null)
        {
            camTexture.Play();
            W = camTexture.width;
            H = camTexture.height;
        }
        StartCoroutine(GetWh());
    }

    IEnumerator GetWh()
    {

        while (camTexture == null || camTexture.didUpdateThisFrame==false) yield return 0;
        if (camTexture.didUpdateThisFrame )
        {
            // Keeps waiting while the reported width is 16 or less, which is before the real
            // camera size is known.
            while (camTexture.width <= 16) { c = camTexture.GetPixels32(); yield return new WaitForEndOfFrame(); }

            c = camTexture.GetPixels32();

            W = camTexture.width;

            H = camTexture.height;

        }
    }

    void OnDisable()
    {

        if (camTexture != null)
        {

            camTexture.Pause();

        }

    }

    
    void OnDestroy()
    {
		WaitingNetMessage = false;
		StopCoroutine("WaitingToConnected");
		StopCoroutine("WaitingToNextScan");
        Destory();
    }
	/// <summary>
	/// 断开连接时执行销毁操作
	/// </summary>
    public void Destory()
    {
        if (camTexture != null)
        {
            camTexture.Stop();
            camTexture = null;
        }
    }

	public void Play (ActiveView activeView) {
		ActiveView = activeView;
		barcodeReader= new BarcodeReader { AutoRotate = false, TryHarder = false };
		//这个参数很关键
		camTexture = new WebCamTexture { requestedWidth = setOff, requestedHeight = setOff };

		camTexture.Play();
		UpdateCameraTexture (camTexture);
    }

	private void UpdateCameraTexture (Texture texture) {
		ActiveView.uiTexture.texture = texture;
	}

    public void Pause()
    {
        if (camTexture != null)
        {
            camTexture.Pause();
        }
    }

    public void Stop()
    {
        if (camTexture != null)
        {
            camTexture.Stop();
        }
    }

    public void Resume()
    {
        if (camTexture != null)
        {
            camTexture.Play();
        }
    }

    void Update()
    {
		// W and H stay 0 until GetWh reads the frame size, which keeps decoding off until then.
		if (camTexture == null || !camTexture.isPlaying || W ==0 || H == 0) {
			return;
		}

		this.ActiveView.CheckScreenOrientation();

		// Decodes at most on every tenth frame, and only when a new camera frame arrived.
		if (Time.frameCount %10 == 0 && camTexture.didUpdateThisFrame) {
			c = camTexture.GetPixels32();

			this.DecodeQR();
		}
	}

    static bool WaitingNetMessage = false;
    /// <summary>
    /// 添加了从解码的存储解码结果
    /// </summary>
    private void DecodeQR()
    {
		Result result = barcodeReader.Decode(c, W, H);
		// After one non-empty result, isScanf blocks all further results until WaitingToNextScan
		// clears it; a success never clears it.
		if (result != null && !isScanf) {
			if ( ! string.IsNullOrEmpty( result.Text))
			{
				isScanf = true;

				Dictionary<string, string> dic = new Dictionary<string, string>() {
				{"OPType",((int)MESSAGE_ID.REQ_SHOP).ToString() },
				{"keyCategory","1"},
                {"uuid",ArGunImpl.Instance.ConnectedArGun.name},
				{ "appKey",ArGunImpl.Instance.AppKey},
				{ "platform",1.ToString()},
				{ "code",result.Text}
			};

                Message msg = new Message(MESSAGE_ID.REQ_SHOP, MESSAGE_ID.RES_SHOP, "Shop.aspx", dic, (m) => {
                    // WaitingNetMessage is static and cleared in OnDestroy, so a response arriving
                    // after destruction is ignored.
                    if (!WaitingNetMessage)
                        return true;
                    Debug.Log("Result:" + m.Result);
                    if (m.Result== RESULT_TYPE.SUCCESS)
                    {
						StopCoroutine ("WaitingToConnected");
						StartCoroutine ("WaitingToConnected");

                    }
                    else
                    {
						StopCoroutine ("WaitingToNextScan");
						StartCoroutine ("WaitingToNextScan");
                    }
					ActiveView.ScanResult(m.Result);
                    return true;

                });

				msg.NeedNetWork = true;
                WaitingNetMessage = true;
				MessageManager.Instance.Send(msg);
			}
		}
    }

	IEnumerator WaitingToNextScan() {
		yield return new WaitForSeconds (1.5f);
		ActiveView.HideTips ();
		isScanf = false;
	}
	IEnumerator WaitingToConnected () {
		yield return new WaitForSeconds (1.5f);
		ActiveView.ActiveSuccess();
	}
}
