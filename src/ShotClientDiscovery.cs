using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// LAN room discovery of the shooting mode; every broadcast heard passes the rooms found so far to
/// the view as DiscoveryData.
/// </summary>
public class ShotClientDiscovery : NetworkDiscovery
{
    /// <summary>
    /// Reads the broadcast bytes as UTF-16 chars, two bytes per char.
    /// </summary>
    public static string BytesToString(byte[] bytes)
    {
        char[] chars = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
        return new string(chars);
    }

    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        Debug.Log("Got broadcast from [" + fromAddress + "] " + data);
        if (broadcastsReceived != null)
        {
            Singleton<NotificationCenter_Val<DiscoveryData>>.Instance.ExecuteRegisteredFunc(NotifyType.DiscoveryRoom,
                new DiscoveryData { Result = broadcastsReceived, FromAddress = fromAddress });
        }
    }
}
