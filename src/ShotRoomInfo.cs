/*
 * One entry in a list of discovered rooms. SetData stores the host address and port and shows them
 * as address(port), SetIndex labels the room number, and Compare lets a caller match an entry by
 * address and port. Clicking Join copies the stored address and port onto the NetworkManager
 * singleton and starts a client through ShotNetworkMgr.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotRoomInfo : MonoBehaviour
{
    private UILabel RoomLabel;
	private UILabel IpLabel;
	private GameObject JoinBtn;
	private string networkAddress;
	private int networkPort;

	// Use this for initialization
	void Awake()
	{
		IpLabel = transform.Find("IpLabel").GetComponent<UILabel>();
		RoomLabel = transform.Find("RoomLabel").GetComponent<UILabel>();
		JoinBtn = transform.Find("JoinBtn").gameObject;

        // A UIEventListener is added only if the button lacks one, so the click handler always has
        // a listener to attach to.
        NGUITools.AddMissingComponent<UIEventListener>(JoinBtn);
        UIEventListener.Get(JoinBtn).onClick = OnClickHandler;

        SetIDS();
    }

    protected void SetIDS()
    {

        MultiLangHelper.SetUIIDS(transform, "JoinBtn/Label", UIInfoID.ShotJoin);
    }

	public void SetData(string networkAddress, int networkPort)
	{
		this.networkAddress = networkAddress;
		this.networkPort = networkPort;
		IpLabel.text = string.Format("{0}({1})", networkAddress, networkPort);
	}

	public void SetIndex(int index)
	{
		RoomLabel.text = MultiLangHelper.GetUIInfo(UIInfoID.RoomNum, index);
	}

	public bool Compare(string networkAddress, int networkPort)
	{
		// The same room is the same address and port.
		return this.networkAddress == networkAddress && this.networkPort == networkPort;
	}

    protected virtual void OnClickHandler(GameObject go)
    {
        SoundManager.Instance.PlayAudioEffect("10001-ui-dianji", 1.0f);

		// SetData must have run first; otherwise the address is null and the port zero.
		NetworkManager.singleton.networkAddress = networkAddress;
		NetworkManager.singleton.networkPort = networkPort;
		(NetworkManager.singleton as ShotNetworkMgr).StartupClient();

		Debug.Log("ShotNetworkMgr StartClient: [" + networkAddress + "];[" + networkPort + "]");
	}



	// Update is called once per frame
	void Update()
	{
		
	}
}
