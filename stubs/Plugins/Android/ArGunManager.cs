// Stand-in for the gun's Android Java plugin (com.bluetooth.argun.ArGunManager, reached through
// AndroidJavaClass): takes the game's JSON commands and keeps them in the order received.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace com.bluetooth.argun
{
    public class ArGunManager
    {
        private static readonly HashSet<string> s_Known = new HashSet<string>
        {
            "init", "startSearch", "stopSearch", "cleanArGuns", "connectDevice", "disconnectDevice", "vibration",
        };

        /// <summary>The commands received, as JSON text, oldest first.</summary>
        public static readonly List<string> Received = new List<string>();

        /// <summary>Takes one command, {"command":NAME,...}; an unknown command is refused.</summary>
        public static void unity2argun(string json)
        {
            string command;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement name;
                command = doc.RootElement.TryGetProperty("command", out name) ? name.GetString() : null;
            }
            if (command == null || !s_Known.Contains(command))
            {
                throw new ArgumentException("ArGunManager: unknown command: " + json);
            }
            lock (Received)
            {
                Received.Add(json);
            }
        }
    }
}
