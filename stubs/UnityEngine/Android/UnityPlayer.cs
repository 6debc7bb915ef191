// Stand-in for com.unity3d.player.UnityPlayer (Unity's Android player, Java side): the plugins'
// messages to the game, delivered on the main loop like Android's UnitySendMessage.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>Thread-safe: queues objectName.SendMessage(methodName, message) for the next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            EngineLoop.Post(() =>
            {
                GameObject target = GameObject.Find(objectName);
                if (target == null)
                {
                    Debug.LogWarning("SendMessage: object " + objectName + " not found!");
                    return;
                }
                target.SendMessage(methodName, message);
            });
        }
    }
}
