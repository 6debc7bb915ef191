/*
 * Shows a BLE status caption and, through ArGunImpl, starts either a gun search (string 6) or a
 * connection to a given gun id (string 9).
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 搜索游戏枪支
/// </summary>
public class Searching : UGUIBaseView
{
    private Text Cap;

    protected override void Init()
    {
        CreateUi("Searching");
        SetIDS();
    }

    public void StartSearchBLE()
    {
        SetUIIDS("BLETips", 6);
        ArGunImpl.Instance.StartSearchBLE();
    }

    public void ConnectBLE(int uid)
    {
        SetUIIDS("BLETips", 9);
        ArGunImpl.Instance.Connect(uid);
    }

    protected override void SetIDS()
    {
        SetUIIDS("BLETips", 6);
    }
}
