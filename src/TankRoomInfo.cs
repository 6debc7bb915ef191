/*
 * Entry in a room list for one host. SetData stores and shows the address and port, SetIndex shows
 * the room number, and Compare lets the list match an existing entry. Clicking Join opens the
 * lobby group picker on TankView. The picked group then points NetworkManager.singleton at this
 * room and starts a client.
 */
using UnityEngine;
using UnityEngine.Networking;
public class TankRoomInfo : MonoBehaviour
{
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
        // The listener is added if missing before onClick is assigned, and the assignment replaces
        // any earlier handler.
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
        // The text is shown as the address followed by the port in parentheses.
        IpLabel.text = string.Format("{0}({1})",networkAddress,networkPort);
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
        // The join does not happen here; OnTankSelectGroup is handed to the lobby picker as its
        // callback.
        TankView view = Singleton<ViewManager>.Instance.GetView(ViewType.TankView) as TankView;
        view.OpenLobbyGroup(OnTankSelectGroup);
    }

    void OnTankSelectGroup(ETankGroup group)
    {
        SoundManager.Instance.PlayAudioEffect("10001-ui-dianji", 1);
        // The manager is pointed at this room's address and port before the client is started with
        // the chosen group.
        NetworkManager.singleton.networkAddress = networkAddress;
        NetworkManager.singleton.networkPort = networkPort;
        (NetworkManager.singleton as TankNetworkMgr).StartupClient(group);

        Debug.Log("TankNetworkMgr StartClient: [" + networkAddress + "];[" + networkPort + "]");
    }
}
