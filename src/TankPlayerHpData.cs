/*
 * Tank-mode health by network id, with ShotPlayerHpData's fields plus a player Name.
 */
using UnityEngine;
using UnityEngine.Networking;

public struct TankPlayerHpData {
    public uint NetId;
    public int Hp;
    public int MaxHp;
    public string Name;
}
