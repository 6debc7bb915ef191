// The Shot mode (J17), behind the activation gate: GameSceneManager.ChangeScene(ShotScene, ShotView),
// then the lobby's buttons and the gun's keys, as a player holding the phone upright (gyro 90 0 0).
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays the Shot mode through the whole engine; the helpers read nodes under the ShotView
    /// clone and the ShotGame singleton.
    /// </summary>
    public class ShotModeTests : EngineTest
    {
        const string View = "ShotView(Clone)/";

        static string Screen() => StandInPlayer.Screen();

        static GameObject Found(string path) => StandInPlayer.Find(path);

        static string Label(string path) => Found(View + path).GetComponent<UILabel>().text;

        /// <summary>
        /// The as-cast yields null if the ShotGameBase instance is not a ShotGame.
        /// </summary>
        static ShotGame Game => MonoSingleton<ShotGameBase>.Instance as ShotGame;

        /// <summary>Boots to the main menu, connects a gun (the gun layer's search), then enters the mode.</summary>
        static void EnterShot(bool gun = true)
        {
            Boot();
            // The gyro command holds the phone upright before the menu comes up.
            Run("gyro 90 0 0");
            // Waits up to 20 s for both the main view and the gun layer's GunIDs list.
            Assert.True(Until(() => Found("MainView(Clone)") != null && ArGunImpl.Instance.GunIDs != null, 20), "no menu");
            // Without a gun, tests only watch enemies or the network, since no key can be pressed.
            if (gun)
            {
                ConnectGun();
            }
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.ShotScene, ViewType.ShotView);
            // The scene change opens the mode's lobby, which the short wait lets finish.
            Run("wait 0.2");
        }

        /// <summary>
        /// Results are shown once at least one result row is instantiated in the result grid.
        /// </summary>
        static bool ResultShown() => Found(View + "ResultPanel/Result/Grid/ShotResultInfoItem(Clone)") != null;

        [Fact]
        public void HostedRound_WavesFireReloadSwitch_WinShowsResults_BackToLobbyAndMenu()
        {
            EnterShot();
            Assert.Contains(View + "Lobby/Center/StartHost/Label: label \"创建房间\"", Screen());
            Assert.DoesNotContain(View + "Game/", Screen());

            // Starting a host begins the round at once: the lobby nodes leave the dump and the
            // game HUD shows the fresh values.
            Run("click Center/StartHost", "wait 0.2");
            Assert.DoesNotContain(View + "Lobby/", Screen());
            Assert.Equal("100/100", Label("Game/Top/Hp/HpLabel"));
            Assert.Equal("得分 0", Label("Game/TopRight/Score/Label"));
            Assert.Equal("人数 1", Label("Game/BottomRight/Member/Label"));
            // The player's label is the Chinese player prefix followed by its network id.
            Assert.Equal("玩家" + Game.Player.netId.Value, Label("Game/TopRight/Player/SelfPlayerLabel"));
            Assert.Equal("30/30", Label("Game/BottomLeft/Bullet/BulletLabel"));
            // Enemies appear within 3 s, and the wave label then reads 1 of 3.
            WaitFor(() => Game.EnemyRoot.childCount > 0, 3);
            Assert.Equal("波次 1/3", Label("Game/Top/Wave/Label"));
            Assert.Contains("Game/Left/PlayerList/Grid/ShotPlayerHpItem(Clone)/Icon: sprite touxiang1", Screen());

            // Key1 held: the enemy coming at the player dies, the score rises by its row's Score.
            Run("gun key 1 down");
            // Key 1 is held until the score changes; a single kill of the first row raises it from
            // 0 to 20.
            WaitFor(() => Label("Game/TopRight/Score/Label") != "得分 0", 10);
            Assert.Equal("得分 20", Label("Game/TopRight/Score/Label"));
            // While firing, the crosshair is moved off the centre; after key up it returns to
            // zero.
            Assert.NotEqual(Vector3.zero, Found(View + "Game/Center/Zhunxin").transform.localPosition);
            Run("gun key 1 up", "wait 0.2");
            Assert.Equal(Vector3.zero, Found(View + "Game/Center/Zhunxin").transform.localPosition);
            // Some rounds of the 30 were spent, but the magazine was not emptied.
            int left = int.Parse(Label("Game/BottomLeft/Bullet/BulletLabel").Split('/')[0]);
            Assert.InRange(left, 1, 29);

            // Key2 reloads: the prompt shows, then the full magazine.
            Run("gun key 2 down", "gun key 2 up", "wait 0.2");
            // The reload prompt Huandan shows, then after 2 s it is gone and the magazine is full
            // again.
            Assert.NotNull(Found(View + "Game/Bottom/Huandan"));
            Run("wait 2");
            Assert.Null(Found(View + "Game/Bottom/Huandan"));
            Assert.Equal("30/30", Label("Game/BottomLeft/Bullet/BulletLabel"));

            // Key8 switches weapon: its magazine and crosshair; the third switch wraps to the first.
            Run("gun key 8 down", "gun key 8 up", "wait 0.1");
            // The first switch gives a 5-round weapon with the Zhunxin1 crosshair, the second a
            // 60-round one with Zhunxin, and the third returns to the 30-round first weapon.
            Assert.Equal("5/5", Label("Game/BottomLeft/Bullet/BulletLabel"));
            Assert.Null(Found(View + "Game/Center/Zhunxin"));
            Assert.NotNull(Found(View + "Game/Center/Zhunxin1"));
            Run("gun key 8 down", "gun key 8 up", "wait 0.1");
            Assert.Equal("60/60", Label("Game/BottomLeft/Bullet/BulletLabel"));
            Assert.NotNull(Found(View + "Game/Center/Zhunxin"));
            Run("gun key 8 down", "gun key 8 up", "wait 1");
            Assert.Equal("30/30", Label("Game/BottomLeft/Bullet/BulletLabel"));

            // Firing on clears the waves with the gate's score: a win, ranked results.
            Run("gun key 1 down");
            // Firing on for up to 60 s clears all waves and brings up the results.
            WaitFor(ResultShown, 60);
            Run("gun key 1 up", "wait 0.1");
            string screen = Screen();
            Assert.Contains("PopupView(Clone)/Label: label \"胜利!\"", screen);
            Assert.NotNull(Found("UiEffectRoot/UI_Eff_lihua(Clone)"));
            Assert.Contains("ShotResultInfoItem(Clone)/NameLabel: label \"第1名\"", screen);
            Assert.Contains("ShotResultInfoItem(Clone)/PlayerLabel: label \"玩家" + Game.Player.netId.Value + "\"", screen);
            int score = int.Parse(Regex.Match(screen, "ShotResultInfoItem\\(Clone\\)/ScoreLabel: label \"得分 (\\d+)\"").Groups[1].Value);
            // A win needs a score at least the Score of the first ShotGateTable row.
            Assert.True(score >= MonoSingleton<ConfigManager>.Instance.ShotGateTable.Datas[0].Score);
            Assert.True(Game.Player.IsWin);
            Assert.DoesNotContain(View + "Game/", screen);
            // Out of the round the gun's keys do nothing: Key8 switches no weapon.
            Run("gun key 8 down", "gun key 8 up", "wait 0.1");
            // WeaponId stays 0, the first weapon, after the round ends.
            Assert.Equal(0, Game.Player.WeaponId);

            Run("click ResultPanel/TopLeft/ToLobbyBtn", "wait 0.2");
            Assert.Contains(View + "Lobby/Center/StartHost/Label", Screen());
            // Going back to the lobby stops the network server.
            Assert.False(UnityEngine.Networking.NetworkServer.active);
            Run("click Lobby/TopLeft/BackBtn", "wait 0.5");
            Assert.Contains("MainView(Clone)/Center/HxtxBtn/Label: label \"火线突袭\"", Screen());
        }

        [Fact]
        public void EnemiesReachingThePlayerHitHimTillAllHpIsLost_ThenANewRoomStartsAFreshRound()
        {
            EnterShot(false);
            Run("click Center/StartHost", "wait 0.1");
            WaitFor(() => Label("Game/Top/Hp/HpLabel") != "100/100", 15);
            // An enemy reaching an unarmed player takes 8 of his 100 hp, and the slider shows 0.92
            // to three decimals.
            Assert.Equal("92/100", Label("Game/Top/Hp/HpLabel"));
            Assert.Equal(0.92f, Found(View + "Game/Top/Hp/HpSlider").GetComponent<UISlider>().value, 3);
            // A hit also leaves a red flash effect under UiEffectRoot.
            Assert.NotNull(Found("UiEffectRoot/UI_Effect_zhanjian_jiguang_hong_SG(Clone)"));

            WaitFor(ResultShown, 120);
            string screen = Screen();
            Assert.Contains("PopupView(Clone)/Label: label \"你阵亡了\"", screen);
            Assert.Contains("ShotResultInfoItem(Clone)/ScoreLabel: label \"得分 0\"", screen);
            Assert.True(Game.Player.GetComponent<ShotHealth>().IsDie);
            Assert.False(Game.Player.IsWin);
            // When all hp is lost the round ends in a loss with score 0, and every enemy is
            // removed.
            Assert.Equal(0, Game.EnemyRoot.childCount);

            Run("click ResultPanel/TopLeft/ToLobbyBtn", "wait 0.2", "click Center/StartHost", "wait 0.2");
            Assert.Equal("100/100", Label("Game/Top/Hp/HpLabel"));
            Assert.Equal("得分 0", Label("Game/TopRight/Score/Label"));
            Assert.Equal("人数 1", Label("Game/BottomRight/Member/Label"));
            // A new room resets the HUD: the wave label reads 0 of 0 until the first enemies
            // appear, then 1 of 3.
            Assert.Equal("波次 0/0", Label("Game/Top/Wave/Label"));
            WaitFor(() => Game.EnemyRoot.childCount > 0, 3);
            Assert.Equal("波次 1/3", Label("Game/Top/Wave/Label"));
        }

        [Fact]
        public void AnEnemyLetThroughLeavesWhenTheNextRowComes_AndTheClearedWavesFallShortOfTheGatesScore()
        {
            EnterShot();
            Run("click Center/StartHost");
            // Two enemies appear; one leaves while the score is still 0, so it was let through,
            // not killed.
            WaitFor(() => Game.EnemyRoot.childCount == 2, 10);
            WaitFor(() => Game.EnemyRoot.childCount == 1, 5);
            Assert.Equal("得分 0", Label("Game/TopRight/Score/Label"));
            Run("gun key 1 down");
            WaitFor(ResultShown, 60);
            Run("gun key 1 up", "wait 0.1");
            string screen = Screen();
            int score = int.Parse(Regex.Match(screen, "ShotResultInfoItem\\(Clone\\)/ScoreLabel: label \"得分 (\\d+)\"").Groups[1].Value);
            // Clearing the remaining waves then gives a score above 0 but below the gate's Score,
            // which is a loss.
            Assert.InRange(score, 1, MonoSingleton<ConfigManager>.Instance.ShotGateTable.Datas[0].Score - 1);
            Assert.False(Game.Player.IsWin);
            Assert.Contains("PopupView(Clone)/Label: label \"失败\"", screen);
            // Kills less than 5 s apart count on the combo counter.
            Assert.InRange(Game.ComboHit, 2, 4);
            Assert.Contains("UI_Effect_lianji(Clone)/lianji_bg/0: sprite " + Game.ComboHit, screen);
        }

        [Fact]
        public void WithFivePlayersTheHpListShowsFour()
        {
            EnterShot(false);
            Run("click Center/StartHost", "wait 0.1");
            for (int i = 0; i < 4; i++)
            {
                // Four more player objects are spawned on the server, giving five members in all.
                UnityEngine.Networking.NetworkServer.Spawn(UnityEngine.Object.Instantiate(UnityEngine.Networking.NetworkManager.singleton.playerPrefab));
            }
            Run("wait 1.1");
            Assert.Equal("人数 5", Label("Game/BottomRight/Member/Label"));
            // The HP list holds four items for five players.
            Assert.Equal(4, Regex.Matches(Screen(), "ShotPlayerHpItem\\(Clone\\)/PlayerLabel").Count);
            Assert.DoesNotContain("玩家0", Screen());
        }

        [Fact]
        public void RoomsOnTwoHostsWithTheSamePortAreBothListed_PastBroadcastsThatAreNoRooms()
        {
            EnterShot(false);
            ShotClientDiscovery discovery = Game.Broadcaster.GetComponent<ShotClientDiscovery>();
            // A free UDP port keeps this discovery from hearing broadcasts of other test runs.
            discovery.broadcastPort = FreeUdpPort();
            Run("click Center/DiscoveryBtn", "wait 0.1");
            // A broadcast that is not a room and one whose port is not a number are ignored; two
            // hosts on the same port are both listed, giving three rooms.
            Hear(discovery, "192.168.1.5", "HELLO");
            Hear(discovery, "192.168.1.6", "NetworkManager:192.168.1.6:port");
            Hear(discovery, "192.168.1.7", "NetworkManager:192.168.1.7:7777");
            Hear(discovery, "192.168.1.8", "NetworkManager:192.168.1.8:7777");
            Hear(discovery, "192.168.1.9", "NetworkManager:192.168.1.9:7778");
            string screen = Screen();
            Assert.Equal(3, Regex.Matches(screen, "ShotRoomInfoItem\\(Clone\\)/IpLabel").Count);
            Assert.Contains("ShotRoomInfoItem(Clone)/IpLabel: label \"192.168.1.7(7777)\"", screen);
            Assert.Contains("ShotRoomInfoItem(Clone)/IpLabel: label \"192.168.1.8(7777)\"", screen);
            Assert.Contains("ShotRoomInfoItem(Clone)/IpLabel: label \"192.168.1.9(7778)\"", screen);
        }

        [Fact]
        public void ASecondPlayerProcessListsTheHostsRoom()
        {
            EnterShot(false);
            Run("click Center/StartHost", "wait 0.2");
            PlayerRun other;
            // The variable is set only while the second process starts, so no later process loads
            // the hook.
            Environment.SetEnvironmentVariable("DOTNET_STARTUP_HOOKS", typeof(StartupHook).Assembly.Location);
            try
            {
                // The other player waits 6 s for the hook to enter Shot mode, searches, waits 3 s
                // and dumps its screen once.
                other = PlayerRun.Start("wait 6\nclick Center/DiscoveryBtn\nwait 3\nscreen\nquit\n");
            }
            finally
            {
                Environment.SetEnvironmentVariable("DOTNET_STARTUP_HOOKS", null);
            }
            string screen = other.Screen(0);
            Assert.Contains("Room/Grid/ShotRoomInfoItem(Clone)/RoomLabel: label \"房间1\"", screen);
            // The host's room is listed as room 1 at the loopback address on port 7777.
            Assert.Contains("Room/Grid/ShotRoomInfoItem(Clone)/IpLabel: label \"127.0.0.1(7777)\"", screen);
            Assert.Contains("ShotRoomInfoItem(Clone)/JoinBtn/Label: label \"加入\"", screen);
        }
    }
}

/// <summary>
/// Loaded into a player process by DOTNET_STARTUP_HOOKS (the second player of ShotModeTests): once the
/// main menu is up it enters the Shot mode behind the activation gate, as the in-process tests do.
/// </summary>
internal class StartupHook
{
    /// <summary>
    /// The .NET runtime calls this static Initialize on the StartupHook type before the player's
    /// own code runs.
    /// </summary>
    public static void Initialize()
    {
        EngineLoop.BeforeFrame += Enter;
    }

    static void Enter()
    {
        // Enter runs before each frame until the main view exists, then unhooks itself so the
        // scene changes exactly once.
        if (GameObject.Find("MainView(Clone)") != null)
        {
            EngineLoop.BeforeFrame -= Enter;
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.ShotScene, ViewType.ShotView);
        }
    }
}
