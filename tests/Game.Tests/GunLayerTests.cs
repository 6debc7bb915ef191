// The gun layer's screens and server talk (jobs J7 UGUI toast, J10 waiting view, J11-J16), in process
// with the server stand-in (stubs/GameServer) run on localhost as a process where a job needs it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test drives the booted game through Run script commands and polls with Until, whose
    /// result the asserts check. Tests that need answers start a Server process and dispose it when
    /// their using block ends, while tests that need the game API port empty first wait with
    /// NoServer.
    /// </summary>
    public class GunLayerTests : EngineTest
    {
        /// <summary>Waits while another run's server holds the game API port.</summary>
        static void NoServer()
        {
            // Polls once a second and fails after 120 seconds, so a server left by another run
            // cannot hang the test. The network-error and retry tests depend on nothing answering
            // on port 50417.
            var clock = Stopwatch.StartNew();
            while (Listening())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 120, "a server stays on the game API port");
                Thread.Sleep(1000);
            }
        }

        static bool Listening()
        {
            try
            {
                // A connect succeeds only if something listens, and the client is disposed at
                // once. A refused connect raises SocketException, which means the port is free;
                // other exceptions are not caught.
                using (new System.Net.Sockets.TcpClient("localhost", 50417))
                {
                    return true;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        static GameObject Found(string path) => StandInPlayer.Find(path);

        /// <summary>
        /// Both null-conditional steps turn a missing object or a missing Text into null, so
        /// Assert.Equal against it fails with a message instead of throwing.
        /// </summary>
        static string TextAt(string path) => Found(path)?.GetComponent<Text>()?.text;

        /// <summary>
        /// The callback appends "opType:Result" to the shared list, so list order is the order the
        /// answers came back in; a refused "200" gives "200:NETWORK_ERROR".
        /// </summary>
        static Message ShopRequest(string opType, List<string> results)
        {
            var fields = new Dictionary<string, string> { { "OPType", opType }, { "switchType", "0" }, { "platform", "1" } };
            return new Message(MESSAGE_ID.REQ_SHOP, MESSAGE_ID.RES_SHOP, "Shop.aspx", fields, m =>
            {
                results.Add(opType + ":" + m.Result);
                return true;
            });
        }

        /// <summary>Boots the game and brings a gun near it; returns once the search has connected one.</summary>
        static void BootAndConnect(params string[] gunNames)
        {
            // A short wait runs the booted game before any gun is added; Until then polls until
            // the search reports a connected gun.
            Boot();
            Run("wait 0.1");
            foreach (string name in gunNames)
            {
                Run("gun add " + name);
            }
            Assert.True(Until(() => ArGunImpl.Instance.ConnectedArGun != null), "no gun connected");
        }

        [Fact]
        public void Requests_GoOneAfterAnotherInOneSession_AndFailAsNetworkErrorWithoutServer()
        {
            // With the port empty every request must fail. The three results in send order show
            // the queue ran them one at a time, the login included.
            NoServer();
            Boot();
            Run("wait 1");
            var results = new List<string>();
            MessageManager.Instance.Send(ShopRequest("200", results));
            MessageManager.Instance.Send(new MsgLogin(m => { results.Add("login:" + m.Result); return true; }, new Dictionary<string, string> { { "mobileNumber", "13800000000" } }));
            MessageManager.Instance.Send(ShopRequest("201", results));
            Assert.True(Until(() => results.Count == 3));
            Assert.Equal(new[] { "200:NETWORK_ERROR", "login:NETWORK_ERROR", "201:NETWORK_ERROR" }, results);

            // While the server runs, the same queue gets real answers: OPType 200 succeeds and 9
            // is refused as INVALID_PARAMETER.
            using (var server = new Server())
            {
                results.Clear();
                MessageManager.Instance.Send(ShopRequest("200", results));
                MessageManager.Instance.Send(ShopRequest("9", results));
                Assert.True(Until(() => results.Count == 2));
                Assert.Equal(new[] { "200:SUCCESS", "9:INVALID_PARAMETER" }, results);
                Assert.True(Session.Instance.SessionCookieIsSet);
                // Only Shop.aspx log lines are kept. The first carries the "(new)" session marker
                // and the second must not, so the second request reused the session set by the
                // first.
                string[] lines = server.Log.Split('\n').Where(l => l.Contains("Shop.aspx")).ToArray();
                Assert.Contains("(new) {message_seq=", lines[0]);
                Assert.Contains("OPType=200", lines[0]);
                Assert.Contains("OPType=9", lines[1]);
                Assert.DoesNotContain("(new)", lines[1]);
            }
        }

        [Fact]
        public void WaitingView_ShowsWhileARequestIsInFlight()
        {
            Boot();
            // Boot ends on the main view plus either the switch-check panel or the search screen,
            // depending on whether a server answered, so either one counts as settled.
            Assert.True(Until(() => Found("UI Root/MainView(Clone)") != null && (Found("CheckSwitchFlag(Clone)/Root") ?? Found("Searching(Clone)")) != null));
            var results = new List<string>();
            MessageManager.Instance.Send(ShopRequest("200", results));
            // The check comes straight after Send, before any Run or Until, so the waiting view
            // must appear as soon as the request is queued.
            Assert.NotNull(Found("UI Root/WaitLoadView(Clone)"));
            Assert.True(Until(() => results.Count == 1));
            Assert.Null(Found("UI Root/WaitLoadView(Clone)"));
        }

        [Fact]
        public void VersionCheck_WithoutNewerVersion_StoresGunPrefixesAndGoesOnToTheSearch()
        {
            // The server hands out "TEST_|AR_GUN". The game keeps the raw string in PlayerPrefs
            // and splits it on '|' into two prefixes.
            using (new Server("--gun-ids", "TEST_|AR_GUN"))
            {
                Boot();
                Assert.True(Until(() => Found("Searching(Clone)/BLETips") != null));
                Assert.Equal("TEST_|AR_GUN", PlayerPrefs.GetString("GunIDs"));
                Assert.Equal(new[] { "TEST_", "AR_GUN" }, ArGunImpl.Instance.GunIDs);
                Assert.Null(Found("VersionUpdate(Clone)"));
            }
        }

        [Fact]
        public void VersionCheck_WithNewerVersion_ShowsTheUpdatePanel_AndTheUpdateDownloadsThenQuits()
        {
            // A latest version of 200 makes the check show the update panel instead of the search;
            // its title and button texts are UI ids 2 and 4.
            using (new Server("--latest-version", "200"))
            {
                Boot();
                Assert.True(Until(() => Found("VersionUpdate(Clone)/Root") != null));
                Assert.Equal(IDSSetting.GetUIIDS(2), TextAt("VersionUpdate(Clone)/Root/CapTitle"));
                Assert.Equal(IDSSetting.GetUIIDS(4), TextAt("Root/UpdateBtn/Text"));
                Assert.Null(Found("Searching(Clone)"));
                Run("click Root/UpdateBtn");
                bool progressShown = false;
                // The progress view may be gone by the time quit is requested. The |= latches
                // progressShown on any poll that saw it, while Until keeps waiting for
                // Application.QuitRequested.
                Assert.True(Until(() => (progressShown |= Found("VersionUpdate(Clone)/UpdateLoading") != null) && Application.QuitRequested));
                Assert.True(progressShown);
                Assert.True(new FileInfo(Path.Combine(Application.persistentDataPath, "update.apk")).Length > 0);
            }
        }

        [Fact]
        public void SwitchCheck_FailedShowsRetry_RetryStoresTheFlagAndStartsTheSearch()
        {
            // With no server the switch check fails and the retry panel shows. The flag key stays
            // unset, so it reads back as the default -1; the key is spelled "SwitchFalg" as the
            // game stores it.
            NoServer();
            Boot();
            Assert.True(Until(() => Found("CheckSwitchFlag(Clone)/Root") != null));
            Assert.Equal(IDSSetting.GetUIIDS(1), TextAt("CheckSwitchFlag(Clone)/Root/Cap"));
            Assert.Equal(-1, PlayerPrefs.GetInt("SwitchFalg", -1));
            using (new Server())
            {
                // The server is started before OK is clicked, so the retry succeeds. The gun is
                // added in the same Run, so the search that the retry starts can find it.
                Run("click Root/OKBtn", "gun add AR_GUN_5");
                Assert.True(Until(() => Found("Searching(Clone)") != null));
                Assert.Equal(IDSSetting.GetUIIDS(6), TextAt("Searching(Clone)/BLETips"));
                Assert.Equal(1, PlayerPrefs.GetInt("SwitchFalg", 0));
                Assert.True(ArGunImpl.Instance.SwitchFlag);
                Assert.True(Until(() => ArGunImpl.Instance.GunDic.Count == 1));
            }
        }

        [Fact]
        public void Activation_ScannedCodeIsRefused_ViewScansAgain_BackLeavesTheGateShut()
        {
            // The QR image is later fed to the activation view through the camera script command.
            string qr = Path.Combine(Application.persistentDataPath, "qr.png");
            WriteQrPng(qr, "CDK-2024-TEST");
            using (var server = new Server())
            {
                BootAndConnect("AR_GUN_7");
                Run("click HxtxBtn");
                Assert.NotNull(Found("ARGunUIRoot/ActiveView(Clone)"));
                Assert.True(GameObject.Find("ArGun").transform.Find("Camera").GetComponent<Camera>().enabled);
                Assert.Equal(IDSSetting.GetUIIDS(13), TextAt("ActiveView(Clone)/Tips"));
                Run("camera " + qr);
                Assert.True(Until(() => Found("ActiveView(Clone)/ActiveTips") != null));
                Assert.Equal(IDSSetting.GetUIIDS(11), TextAt("ActiveView(Clone)/ActiveTips/Cap"));
                // The log pairs the activation request with result -201, and the view answers with
                // the refusal text of UI id 11.
                Assert.Contains("uuid=AR_GUN_7 appKey=ArGunGame platform=1 code=CDK-2024-TEST} => 1005 {result=-201}", server.Log);
                Assert.True(Until(() => Found("ActiveView(Clone)/ActiveTips") == null));
                // Splitting the log on the code gives three parts only when the code occurs twice,
                // that is, once the view has sent a second scan after the tips closed.
                Assert.True(Until(() => server.Log.Split("code=CDK-2024-TEST").Length == 3), "no second scan");
                // Backing out must turn the camera off, keep the switch flag set and leave the
                // main view up.
                Run("click TopLeft/Image", "wait 1");
                Assert.Null(Found("ActiveView(Clone)"));
                Assert.False(GameObject.Find("ArGun").transform.Find("Camera").GetComponent<Camera>().enabled);
                Assert.True(ArGunImpl.Instance.SwitchFlag);
                Assert.NotNull(Found("UI Root/MainView(Clone)"));
            }
        }

        [Fact]
        public void GunScreensToast_ShowsItsTextForItsDuration()
        {
            Boot();
            Run("wait 0.1");
            // Two popups in a row leave one toast showing the second text, so a new popup replaces
            // the old one rather than stacking.
            UGUIViewManager.Instance.PopupView("first", 1f);
            UGUIViewManager.Instance.PopupView("Activation success!", 1f);
            Assert.Single(GameObject.Find("ARGunUIRoot").GetComponentsInChildren<BlePopupViewBehaviour>());
            Assert.Equal("Activation success!", TextAt("ARGunUIRoot/PopupView(Clone)/Text"));
            // With a one-second duration the toast is still up after 0.9 seconds and gone after
            // 1.1.
            Run("wait 0.9");
            Assert.NotNull(Found("ARGunUIRoot/PopupView(Clone)"));
            Run("wait 0.2");
            Assert.Null(Found("ARGunUIRoot/PopupView(Clone)"));
        }

        [Fact]
        public void Search_OneGunConnectsAtOnce_ClosesTheScreens_StateShowsConnectedThenBroken()
        {
            using (new Server())
            {
                // PHONE_X matches no gun prefix, so only AR_GUN_1 enters GunDic. A single gun
                // connects without a list, which closes the search and turns the camera off.
                BootAndConnect("PHONE_X", "AR_GUN_1");
                Assert.Equal("AR_GUN_1", ArGunImpl.Instance.ConnectedArGun.name);
                Assert.Single(ArGunImpl.Instance.GunDic);
                Assert.Null(Found("ARGunUIRoot/Searching(Clone)"));
                Assert.False(GameObject.Find("ArGun").transform.Find("Camera").GetComponent<Camera>().enabled);
                ArGunImpl.Instance.ShowBLEState(true);
                Assert.NotNull(Found("BLEState(Clone)/Connected"));
                Assert.Null(Found("BLEState(Clone)/Break"));
                Run("gun drop", "wait 0.2");
                Assert.NotNull(Found("BLEState(Clone)/Break"));
                Assert.Null(Found("BLEState(Clone)/Connected"));
            }
        }

        [Fact]
        public void Search_TwoGunsAreListed_TheTappedOneConnects()
        {
            using (new Server())
            {
                Boot();
                Run("gun add AR_GUN_1", "gun add EAGLE_2");
                // Two matching guns bring up BLEList, with its rows in the order the guns were
                // added.
                Assert.True(Until(() => Found("BLEList(Clone)") != null));
                var rows = GameObject.Find("BLEList(Clone)").GetComponentsInChildren<GunItemBehaviour>();
                Assert.Equal(new[] { "AR_GUN_1", "EAGLE_2" }, rows.Select(r => r.transform.Find("Name").GetComponent<Text>().text));
                Assert.Equal(IDSSetting.GetUIIDS(8), TextAt("BLEList(Clone)/List0/NameCap"));
                // The tips change to UI id 9 while connecting. The test expects the clicked row to
                // be EAGLE_2, after which both screens close.
                Run("click Content/ListItem(Clone)");
                Assert.Equal(IDSSetting.GetUIIDS(9), TextAt("Searching(Clone)/BLETips"));
                Assert.True(Until(() => ArGunImpl.Instance.ConnectedArGun != null));
                Assert.Equal("EAGLE_2", ArGunImpl.Instance.ConnectedArGun.name);
                Assert.Null(Found("Searching(Clone)"));
                Assert.Null(Found("BLEList(Clone)"));
            }
        }

        [Fact]
        public void GunInput_GoodKeyPacketReachesListeners_ForgedIsDropped_SticksAndVibration()
        {
            using (new Server())
            {
                BootAndConnect("AR_GUN_3");
                var keys = new List<KeyPressStruct>();
                var sticks = new List<RollChangeStruct_FixedKeyValue>();
                ArGunImpl.Instance.ListenCallBack(null, keys.Add, sticks.Add);
                var output = new StringWriter();
                TextWriter console = Console.Out;
                Console.SetOut(output);
                try
                {
                    Run("gun key 1 down", "wait 0.1");
                    Assert.Equal(GunBoardKey.Key1, Assert.Single(keys).KeyValue);
                    Assert.True(keys[0].PressFalg);
                    Assert.Contains("[audio] ", output.ToString());

                    // Key 1 up with the session's random but a wrong tag.
                    ArGun gun = ArGunImpl.Instance.GetComponent<ArGun>();
                    int id = ArGunImpl.Instance.ConnectedArGun.id;
                    // Reading the private randoms dictionary by reflection gives the forged packet
                    // the right random. BitConverter writes that random in the machine's byte
                    // order.
                    int random = ((Dictionary<int, int>)typeof(ArGun).GetField("randoms", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gun))[id];
                    byte[] data = new byte[] { 1, 2, 3, 4 }.Concat(BitConverter.GetBytes(random)).Concat(new byte[] { 2 }).ToArray();
                    // The JSON has the shape of an incoming keyboard message for the connected
                    // device. Keys must still hold one entry afterwards, so the forged key-up
                    // never reached the listener.
                    gun.handleArGunMsg("{\"command\":\"OnKeyboard\",\"service\":\"0000ffd0-bb29-456d-989d-c44d07f6f6a6\",\"data\":["
                        + string.Join(",", data) + "],\"DeviceID\":" + id + "}");
                    Assert.Single(keys);

                    // Rocker 1 at 80 must read 0.6 to three decimals, and the second stick event
                    // must read 0.
                    Run("gun rocker 1 80", "gun rocker 2 52", "wait 0.1");
                    Assert.Equal(0.6f, sticks[0].KeyValue, 3);
                    Assert.Equal(GunBoardRollKey.Key1, sticks[0].RollKey);
                    Assert.Equal(0f, sticks[1].KeyValue);
                    // A battery report must not disturb the stick: the last Key1 value is still
                    // 0.6.
                    Run("gun battery 50", "wait 0.1");
                    Assert.Equal(0.6f, sticks.Last(s => s.RollKey == GunBoardRollKey.Key1).KeyValue, 3);

                    // The vibration must log a start with 500 and a stop within the 0.3 second
                    // wait. Carriage returns are stripped so the match also holds with Windows
                    // line endings.
                    ArGunImpl.Instance.Vibrate(0.5f, 0.2f);
                    Run("wait 0.3");
                    Assert.Contains("[gun] vibrate AR_GUN_3 500\n[gun] vibrate AR_GUN_3 stop", output.ToString().Replace("\r", ""));
                }
                finally
                {
                    Console.SetOut(console);
                }
            }
        }

        /// <summary>A QR code of the text as a grey PNG (ZXing.Net's writer, PNG by hand).</summary>
        static void WriteQrPng(string file, string text)
        {
            // Each matrix row gets a leading filter byte 0, then one byte per pixel: 0 for a dark
            // module and 255 for a light one.
            var matrix = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, 240, 240);
            var raw = new MemoryStream();
            for (int y = 0; y < matrix.Height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < matrix.Width; x++)
                {
                    raw.WriteByte(matrix[x, y] ? (byte)0 : (byte)255);
                }
            }
            var packed = new MemoryStream();
            // leaveOpen keeps packed usable after the zlib stream is disposed, and disposing it
            // flushes the last compressed bytes.
            using (var zlib = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                raw.WriteTo(zlib);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            // Per PNG, IHDR holds big-endian width and height, bit depth 8, colour type 0
            // (greyscale), and zero compression, filter and interlace.
            Chunk(png, "IHDR", BigEndian(matrix.Width).Concat(BigEndian(matrix.Height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(file, png.ToArray());
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            // The CRC covers the type bytes and the data but not the length.
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = ~0u;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    // This is bitwise CRC-32 with the reflected polynomial. (uint)-(int)(crc & 1)
                    // is all ones when the low bit is 1 and zero otherwise, so the polynomial is
                    // folded in only then; the ~0 start and the final inversion complete the
                    // standard CRC.
                    crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
                }
            }
            png.Write(BigEndian(data.Length));
            png.Write(body);
            png.Write(BigEndian((int)~crc));
        }

        /// <summary>
        /// Most significant byte first, as PNG needs: 240 becomes 0, 0, 0, 240.
        /// </summary>
        static byte[] BigEndian(int n) => new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };
    }
}
