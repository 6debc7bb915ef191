using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 结构体
/// 用来保存发现设备个数，实体
/// </summary>
public struct TankDiscoveryData
{
    /// <summary>
    /// Keyed by string; a default instance holds a null dictionary.
    /// </summary>
    public Dictionary<string, NetworkBroadcastResult> Result;   //发现设备个数
    public string FromAddress;      //发现设备的IP地址
}
