/*
 * One entry in a list of game hosts: it shows the address and port, and its join button points the
 * NetworkManager at them and starts a client.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZombieRoomInfo : MonoBehaviour {
    private UILabel RoomLabel;
    private UILabel IpLabel;
    private GameObject JoinBtn;

    private string networkAddress;
    private int networkPort;
    void Awake()
    {
        IpLabel = transform.Find("IpLabel").GetComponent<UILabel>();
        RoomLabel = transform.Find("RoomLabel").GetComponent<UILabel>();
        JoinBtn = transform.Find("JoinBtn").gameObject;
        // AddMissingComponent makes sure a listener exists, so the click handler can be attached
        // even when the object has none yet.
        NGUITools.AddMissingComponent<UIEventListener>(JoinBtn);
        UIEventListener.Get(JoinBtn).onClick = OnClickHandler;
        SetIDS();
    }

    protected void SetIDS()
    {
        MultiLangHelper.SetUIIDS(transform, "JoinBtn/Label", 90);
    }

    public void SetData(string networkAddress, int networkPort)
    {
        this.networkAddress = networkAddress;
        this.networkPort = networkPort;
        IpLabel.text = string.Format("{0}({1})", networkAddress, networkPort);
    }

    public void SetIndex(int index)
    {
        // Heading from UI text id 62 with the index as given, unlike the result rows, which add 1.
        RoomLabel.text = MultiLangHelper.GetUIInfo(62, index);
    }

    /// <summary>
    /// Both the address and the port must match, so rooms at two addresses with the same port
    /// stay apart.
    /// </summary>
    public bool Compare(string networkAddress,int networkPort)
    {
        return this.networkAddress == networkAddress && this.networkPort == networkPort;
    }

    protected virtual void OnClickHandler(GameObject go)
    {
        SoundManager.Instance.PlayAudioEffect("10001-ui-dianji", 1);
        // Address and port are set before StartupClient; the singleton must be a ZombieNetworkMgr,
        // or the cast yields null and the call fails.
        NetworkManager.singleton.networkAddress = networkAddress;
        NetworkManager.singleton.networkPort = networkPort;
        (NetworkManager.singleton as ZombieNetworkMgr).StartupClient();
        Debug.Log("ZombieNetworkMgr StartClient: [" + networkAddress + "];[" + networkPort + "]");
    }

    void Update()
    {
    }
}
