/*
 * Internal tank weapon contract: InitData takes weapon data and a network id, and Fire takes a
 * network id.
 */
#region


using System.Net.Sockets;

#endregion
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

//命令模式。父类接口，每种武器都有

interface TankIWeapon
{
    void Fire(NetworkInstanceId netId);
    void StopFire();
    void Switch();
    void InitData(TankWeaponData data, NetworkInstanceId netId);
}
