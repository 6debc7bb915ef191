/*
 * Listens for room broadcasts and passes each one, with the sender's address and the full set of
 * received broadcasts, to the DiscoveryRoom notification.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;


public class TankClientDiscovery : NetworkDiscovery
{
    // Use this for initialization
    void Start()
    {
    }

	public static string BytesToString(byte[] bytes)
	{
		// Two bytes make one char, e.g. a 6-byte array gives a 3-char string.
		char[] chars = new char[bytes.Length / sizeof(char)];
		System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
		return new string(chars);
	}

	public override void OnReceivedBroadcast(string fromAddress, string data)
	{
		Debug.Log("Got broadcast from [" + fromAddress + "] " + data);

		if (broadcastsReceived != null)
		{
			Singleton<NotificationCenter_Val<TankDiscoveryData>>.Instance.ExecuteRegisteredFunc(NotifyType.DiscoveryRoom, 
			                                                                                    new TankDiscoveryData(){Result = broadcastsReceived, FromAddress=fromAddress });
		}
	}
}
