/*
 * Plain value structs carry data between game parts: network broadcasts found, keyed by string,
 * with the sender's address; a player hit; an InterPhone landing; and gun-board key and roll
 * input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 用来保存发现设备个数，实体
/// </summary>
public struct DiscoveryData
{
    /// <summary>
    /// Dictionary is a reference type, so copies of this struct share one dictionary.
    /// </summary>
    public Dictionary<string, NetworkBroadcastResult> Result;   //发现设备个数
    public string FromAddress;      //发现设备的IP地址
}

/// <summary>
/// 被击中的玩家信息
/// </summary>
public struct HitPlayerInfo
{
    public Vector2 Rate;
    public int Atk;
    public int currentHealth;
    public NetworkInstanceId netId;
    public bool IsHitHead;
}

//对讲机落地消息
public struct InterPhoneFallGroundMsg
{
    public Transform InterPhone;
    public bool CanDestroy;
}

//枪板按键消息
public struct KeyPressStruct
{
    public bool PressFalg;
    public GunBoardKey KeyValue;
}

//枪板滚轮消息
public struct RollChangeStruct_FixedKeyValue
{
    public GunBoardRollKey RollKey;
    public float KeyValue;
}
