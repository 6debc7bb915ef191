// Stand-in for the gun's Android Java plugin (com.bluetooth.argun.ArGunManager, reached through
// AndroidJavaClass) and for the Bluetooth guns near the phone: takes the game's JSON commands and
// answers as the plugin does, by UnityPlayer.UnitySendMessage("ArGun", "handleArGunMsg", json).
// The guns in range are those the player's `gun add` adds; a connected gun sends key packets (tag,
// echoed random, event byte), stick values and battery levels on the player's `gun` commands, and
// the vibration commands it gets are reported as `[gun] vibrate NAME POWER|stop` lines.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using com.unity3d.player;
using UnityEngine;

namespace com.bluetooth.argun
{
    public class ArGunManager
    {
        // The firmware the stand-in's guns carry: the FFD0 gun of the game's table, which swaps key
        // press parity and feeds its sticks from the battery.
        private const string kService = "0000ffd0-bb29-456d-989d-c44d07f6f6a6";
        private const string kKey = "admin";

        private class Gun
        {
            public int Id;
            public string Name;
            public bool Reported;
            public bool Connected;
            public int Random;
            public int Battery = 100;
            public Dictionary<int, int> Sticks = new Dictionary<int, int>();
        }

        private static readonly object s_Lock = new object();
        private static readonly List<Gun> s_Guns = new List<Gun>();
        private static readonly HashSet<string> s_Services = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static bool s_Searching;

        static ArGunManager()
        {
            EngineLoop.AfterReset += Reset;
        }

        /// <summary>Takes one command of the game, {"command":NAME,...}; an unknown command is refused.</summary>
        public static void unity2argun(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement root = doc.RootElement;
                JsonElement name;
                string command = root.TryGetProperty("command", out name) ? name.GetString() : null;
                lock (s_Lock)
                {
                    switch (command)
                    {
                        case "init":
                            s_Services.Clear();
                            foreach (JsonElement args in root.GetProperty("ConnectArgs").EnumerateArray())
                            {
                                s_Services.Add(args.GetProperty("service").GetString());
                            }
                            Send(new { command = "OnCreate" });
                            break;
                        case "startSearch":
                            s_Searching = true;
                            ReportFound();
                            break;
                        case "stopSearch":
                            s_Searching = false;
                            break;
                        case "cleanArGuns":
                            s_Guns.ForEach(g => g.Reported = false);
                            Send(new { command = "OnCleanArGuns" });
                            break;
                        case "connectDevice":
                            Connect(root.GetProperty("DeviceID").GetInt32(), root.GetProperty("random").GetInt32());
                            break;
                        case "disconnectDevice":
                            Gun gun = ConnectedGun(root);
                            if (gun != null)
                            {
                                Disconnect(gun);
                            }
                            break;
                        case "vibration":
                            Gun target = ConnectedGun(root);
                            int power = root.GetProperty("power").GetInt32();
                            if (target != null)
                            {
                                Console.WriteLine("[gun] vibrate " + target.Name + " " + (power > 0 ? power.ToString(CultureInfo.InvariantCulture) : "stop"));
                            }
                            break;
                        default:
                            throw new ArgumentException("ArGunManager: unknown command: " + json);
                    }
                }
            }
        }

        /// <summary>
        /// Puts a gun in range: a name and a model (its service UUID, or the short form "FFD0"; null for
        /// FFD0). A search running reports it at once.
        /// </summary>
        private static void AddGun(string name, string model)
        {
            if (model != null && !string.Equals(kService, model, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(kService.Substring(4, 4), model, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("no gun firmware for model " + model + " (known: FFD0)");
            }
            lock (s_Lock)
            {
                s_Guns.Add(new Gun { Id = s_Guns.Count + 1, Name = name });
                if (s_Searching)
                {
                    ReportFound();
                }
            }
        }

        /// <summary>Key n (1..127) goes down or up on each connected gun; returns how many guns sent the packet.</summary>
        private static int Key(int n, bool down)
        {
            if (n < 1 || n > 127)
            {
                throw new ArgumentException("key number out of 1..127: " + n);
            }
            return Each(gun =>
            {
                // Key n owns the events 2n-1 and 2n; even events are presses and odd ones releases,
                // but this firmware swaps them.
                byte id = (byte)(down ? 2 * n - 1 : 2 * n);
                byte[] text = Encoding.UTF8.GetBytes(kKey + gun.Random.ToString(CultureInfo.InvariantCulture));
                byte[] hash = MD5.HashData(new[] { id }.Concat(text).ToArray());
                byte[] data = new byte[9];
                data[0] = hash[2];
                data[1] = hash[5];
                data[2] = hash[11];
                data[3] = hash[13];
                BinaryPrimitives.WriteInt32LittleEndian(data.AsSpan(4), gun.Random);
                data[8] = id;
                Send(new { command = "OnKeyboard", service = kService, data = data.Select(b => (int)b).ToArray(), DeviceID = gun.Id });
            });
        }

        /// <summary>Stick n is moved to value (0..100, 50 at rest) on each connected gun; returns how many guns sent it.</summary>
        private static int Rocker(int n, int value)
        {
            if (n < 0 || value < 0 || value > 100)
            {
                throw new ArgumentException("no stick " + n + " or value out of 0..100: " + value);
            }
            return Each(gun =>
            {
                gun.Sticks[n] = value;
                SendStick(gun, n);
            });
        }

        /// <summary>Each connected gun's battery is at value (0..100) and reports it; returns how many guns did.</summary>
        private static int Battery(int value)
        {
            if (value < 0 || value > 100)
            {
                throw new ArgumentException("battery out of 0..100: " + value);
            }
            return Each(gun =>
            {
                int old = gun.Battery;
                gun.Battery = value;
                Send(new { command = "OnBatteryChange", value = value, DeviceID = gun.Id });
                // The sticks, fed by the battery, now read otherwise, and the gun sends the new readings.
                if (old != value)
                {
                    foreach (int n in gun.Sticks.Keys)
                    {
                        SendStick(gun, n);
                    }
                }
            });
        }

        /// <summary>The connected guns lose their connection (they stay in range); returns how many did.</summary>
        private static int Drop()
        {
            return Each(Disconnect);
        }

        /// <summary>No guns, no models, no search (also run by EngineLoop.Reset).</summary>
        private static void Reset()
        {
            lock (s_Lock)
            {
                s_Guns.Clear();
                s_Services.Clear();
                s_Searching = false;
            }
        }

        /// <summary>
        /// The words after the player's `gun`: add NAME [MODEL], key N down|up, rocker N VALUE,
        /// battery VALUE, drop. False if they are not one of these.
        /// </summary>
        public static bool Command(string[] args)
        {
            int n = 0, value = 0;
            bool two = args.Length == 3 && Int(args[1], out n);
            try
            {
                int count;
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "add" when args.Length == 2 || args.Length == 3:
                        AddGun(args[1], args.Length == 3 ? args[2] : null);
                        return true;
                    case "key" when two && (args[2] == "down" || args[2] == "up"):
                        count = Key(n, args[2] == "down");
                        break;
                    case "rocker" when two && Int(args[2], out value):
                        count = Rocker(n, value);
                        break;
                    case "battery" when args.Length == 2 && Int(args[1], out value):
                        count = Battery(value);
                        break;
                    case "drop" when args.Length == 1:
                        count = Drop();
                        break;
                    default:
                        return false;
                }
                if (count == 0)
                {
                    Console.WriteLine("[gun] no gun connected");
                }
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("[gun] " + e.Message);
            }
            return true;
        }

        private static bool Int(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        private static int Each(Action<Gun> act)
        {
            lock (s_Lock)
            {
                List<Gun> connected = s_Guns.FindAll(g => g.Connected);
                connected.ForEach(act);
                return connected.Count;
            }
        }

        /// <summary>Reports each gun in range not yet reported since the list was cleaned, if the init list names its service.</summary>
        private static void ReportFound()
        {
            foreach (Gun gun in s_Guns.Where(g => !g.Reported && !g.Connected && s_Services.Contains(kService)))
            {
                gun.Reported = true;
                string address = string.Format(CultureInfo.InvariantCulture, "C4:7F:D0:00:{0:X2}:{1:X2}", gun.Id >> 8 & 255, gun.Id & 255);
                Send(new { command = "OnNewDevice", gun = new { id = gun.Id, uuid = address, name = gun.Name } });
            }
        }

        /// <summary>The plugin connects only to a gun it reported since the list was cleaned (or one connected).</summary>
        private static void Connect(int id, int random)
        {
            Gun gun = s_Guns.Find(g => g.Id == id && (g.Reported || g.Connected));
            if (gun == null)
            {
                Send(new { command = "OnConnectState", DeviceID = id, IsSucc = false, service = "", HasVibration = false });
                return;
            }
            gun.Connected = true;
            gun.Random = random;
            Send(new { command = "OnConnectState", DeviceID = id, IsSucc = true, service = kService, HasVibration = true });
        }

        private static void Disconnect(Gun gun)
        {
            gun.Connected = false;
            Send(new { command = "OnDisconnectState", DeviceID = gun.Id, IsSucc = true });
        }

        private static Gun ConnectedGun(JsonElement command)
        {
            int id = command.GetProperty("DeviceID").GetInt32();
            return s_Guns.Find(g => g.Id == id && g.Connected);
        }

        private static void SendStick(Gun gun, int n)
        {
            // A stick fed by the battery reads lower as the battery runs down.
            int value = gun.Sticks[n];
            int raw = (int)Math.Round(value * gun.Battery / 100.0);
            Send(new { command = "OnRockerChange", rocker = n, value = raw, DeviceID = gun.Id });
        }

        private static void Send(object message)
        {
            UnityPlayer.UnitySendMessage("ArGun", "handleArGunMsg", JsonSerializer.Serialize(message));
        }
    }
}
