/*
 * Internal zombie weapon contract: InitData takes weapon data and a network id, and Fire takes a
 * network id.
 */
#region


using System.Net.Sockets;

#endregion
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

//武器接口类，命令模式

interface ZombieIWeapon
{
    void Fire(NetworkInstanceId netId);
    void StopFire();
    void Switch();
    void InitData(ZombieWeaponData data, NetworkInstanceId netId);
}
