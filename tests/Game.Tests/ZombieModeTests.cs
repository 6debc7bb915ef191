/*
 * Drives the zombie mode and the Fieldrunners view in process, from a booted menu through
 * StandInPlayer commands (clicks, gun keys and simulated waits). The tests read results back from
 * the screen printout via Shown and from the ZombieGame singleton. They cover hosting, waves and
 * their timing, shooting, reloading and switching weapons, kill streaks and hit combos, losing,
 * leaving and re-hosting, and finding LAN rooms. Each test first calls Open, because Game and the
 * UI it reads exist only after the scene change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    public class ZombieModeTests : EngineTest
    {
        /// <summary>
        /// Read anew on each use, so it follows the current singleton. With `as`, it is null when
        /// the instance is missing or is another ZombieGameBase type.
        /// </summary>
        static ZombieGame Game => MonoSingleton<ZombieGameBase>.Instance as ZombieGame;

        /// <summary>
        /// The 1 s wait lets the menu settle before the scene change, and the 0.5 s wait lets the
        /// new view show before the first assertion.
        /// </summary>
        static void Open(SceneType scene = SceneType.ZombieScene, ViewType view = ViewType.ZombieView)
        {
            BootToMenu();
            Run("wait 1");
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(scene, view);
            Run("wait 0.5");
        }

        [Fact]
        public void HostedRoundComesInWavesIsShotDownToTheResultsAndLeadsBackToTheMenu()
        {
            Open();
            Assert.Equal("label \"创建房间\"", Shown("Lobby/Center/StartHost/Label"));
            Assert.Null(Shown("Game/Top/Hp/HpLabel"));
            // Hosting replaces the lobby with the game panel: one member, full health, a 6-round
            // magazine and wave 0/0. No wave has started yet.
            Run("click Center/StartHost", "wait 0.2");
            Assert.Null(Shown("Lobby/Center/StartHost/Label"));
            Assert.Equal("label \"猎鹰\"", Shown("Player/SelfPlayerLabel"));
            Assert.Equal("label \"人数 1\"", Shown("Member/Label"));
            Assert.Equal("label \"100/100\"", Shown("Hp/HpLabel"));
            Assert.Equal("label \"6/6\"", Shown("Bullet/BulletLabel"));
            Assert.Equal("label \"波次 0/0\"", Shown("Wave/Label"));
            // Waves start only once a gun is connected: wave 1/3 appears with a single enemy.
            ConnectGun();
            Assert.Equal("label \"猎鹰\"", Shown("ZombiePlayerHpItem(Clone)/PlayerLabel"));
            Assert.Equal("sprite touxiang1", Shown("ZombiePlayerHpItem(Clone)/Icon"));
            Assert.Equal("label \"波次 1/3\"", Shown("Wave/Label"));
            Assert.Equal(1, Game.EnemyRoot.childCount);

            // Key1 fires the shotgun until the first zombie falls.
            Run("gun key 1 down");
            // WaitFor counts simulated time in 0.1 s steps, so 20 here means at most 200 frames of
            // "wait 0.1".
            WaitFor(() => Shown("Score/Label") == "label \"击杀 1\"", 20);
            Run("gun key 1 up");
            // At least one shell was fired, so the magazine reads 0 to 5 out of 6. The reload
            // sprite shows until about 2 s have passed, then the magazine is full again.
            Assert.Matches("label \"[0-5]/6\"", Shown("Bullet/BulletLabel"));
            Run("click BottomRight/HuandanBtn");
            Assert.Equal("sprite huandanzhong", Shown("Game/Bottom/Huandan"));
            Run("wait 2.1");
            Assert.Null(Shown("Game/Bottom/Huandan"));
            Assert.Equal("label \"6/6\"", Shown("Bullet/BulletLabel"));
            // The switch takes effect within 1 s and gives the 30-round rifle.
            Run("click BottomRight/SwitchBtn", "wait 1");
            Assert.Equal("label \"30/30\"", Shown("Bullet/BulletLabel"));

            // Holding the trigger with the rifle: the combo counter, then the first kill-streak message.
            Run("gun key 1 down");
            // Holding the trigger, the combo effect appears first, then the streak message, and
            // the results panel last. Each wait is counted from the end of the one before.
            WaitFor(() => Shown("UI_Effect_lianji(Clone)/lianji_bg/0") != null, 30);
            WaitFor(() => Shown("Bottom/CombMsg/Label") != null, 40);
            Assert.Equal("label \"猎鹰 双杀!\"", Shown("Bottom/CombMsg/Label"));
            WaitFor(() => Shown("ResultPanel/Bg/Label") != null, 60);
            Run("gun key 1 up");
            // A won round: the popup, the fireworks effect, and one result row ranked first with 7
            // kills. The game panel is gone.
            Assert.Equal("label \"成功守住了阵地!\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("sprite lihua", Shown("UI_Eff_lihua(Clone)"));
            Assert.Equal("label \"第1名\"", Shown("ZombieResultInfoItem(Clone)/NameLabel"));
            Assert.Equal("label \"猎鹰\"", Shown("ZombieResultInfoItem(Clone)/PlayerLabel"));
            Assert.Equal("label \"击杀 7\"", Shown("ZombieResultInfoItem(Clone)/ScoreLabel"));
            Assert.True(Game.Player.NetworkIsWin);
            Assert.Null(Shown("Game/Top/Hp/HpLabel"));

            // Leaving the results stops the server and returns to the lobby. Going back from the
            // lobby returns to the main menu.
            Run("click TopLeft/ToLobbyBtn", "wait 0.1");
            Assert.Equal("label \"创建房间\"", Shown("Lobby/Center/StartHost/Label"));
            Assert.Equal("label \"已退出战斗\"", Shown("PopupView(Clone)/Label"));
            Assert.Null(Shown("ResultPanel/Bg/Label"));
            Assert.False(NetworkServer.active);
            Run("click Lobby/TopLeft/BackBtn", "wait 0.5");
            Assert.Equal("label \"上尸围攻\"", Shown("MainView(Clone)/Center/SswgBtn/Label"));
            Assert.Null(Shown("StartHost/Label"));
        }

        [Fact]
        public void FieldrunnersViewHostsARoundOverTheZombieClassesWithItsLabels()
        {
            // The Fieldrunners scene still yields a ZombieGame, so Game and the same UI paths work
            // here.
            Open(SceneType.Fieldrunners, ViewType.FieldrunnersView);
            Assert.Equal("label \"创建或加入房间\"", Shown("FieldrunnersView(Clone)/Lobby/Center/Bg/Label"));
            Run("click Center/StartHost", "wait 0.2");
            ConnectGun();
            Assert.Equal("label \"100/100\"", Shown("FieldrunnersView(Clone)/Game/Top/Hp/HpLabel"));
            Assert.Equal("slider 1", Shown("Hp/HpSlider"));
            Assert.Equal("label \"击杀 0\"", Shown("Score/Label"));
            Assert.Equal("label \"猎鹰\"", Shown("Player/SelfPlayerLabel"));
            Assert.Equal("label \"波次 1/3\"", Shown("Wave/Label"));
            // The gun's Key8 switches the weapon here too.
            Run("gun key 8 down", "gun key 8 up", "wait 1");
            Assert.Equal("label \"30/30\"", Shown("Bullet/BulletLabel"));
            Run("gun key 1 down");
            WaitFor(() => Shown("Score/Label") == "label \"击杀 1\"", 20);
            Run("gun key 1 up");
            // "2[0-9]/30" means between 1 and 10 rifle rounds were used for the first kill.
            Assert.Matches("label \"2[0-9]/30\"", Shown("Bullet/BulletLabel"));
            // The streak message hides by its own timer and leaves other pending timers to run.
            bool otherRan = false;
            // A kill right after the first one makes a double kill, whose message shows at once.
            // The other 1 s timer must still fire while the message's hide timer is pending. The
            // message is gone 3.1 s after it appeared.
            vp_Timer.In(1, () => otherRan = true);
            Game.Player.OnKill(1);
            Assert.Equal("label \"猎鹰 双杀!\"", Shown("Bottom/CombMsg/Label"));
            Run("wait 1.1");
            Assert.True(otherRan);
            Run("wait 2");
            Assert.Null(Shown("Bottom/CombMsg/Label"));
            // Exiting returns to this view's lobby and removes every enemy.
            Run("click TopLeft/ExitBtn", "wait 0.1");
            Assert.Equal("label \"已退出战斗\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("label \"创建房间\"", Shown("FieldrunnersView(Clone)/Lobby/Center/StartHost/Label"));
            Assert.Equal(0, Game.EnemyRoot.childCount);
        }

        [Fact]
        public void ZombiesThatReachThePlayerStrikeUntilHeFallsAndTheRoundIsLost()
        {
            Open();
            Run("click Center/StartHost", "wait 0.2");
            // No gun is connected and nobody shoots, so zombies reach the player and lower his
            // health.
            WaitFor(() => Shown("Hp/HpLabel") != "label \"100/100\"", 40);
            Assert.Equal("sprite zombie_xue", Shown("UI_Eff_Corpse_zombie_SG(Clone)"));
            // The backreference ties the two digits together: an effect named
            // UI_Eff_Corpse_lieping_02 must show sprite lieping_02.
            Assert.Matches("UiEffectRoot/UI_Eff_Corpse_lieping_0([123])\\(Clone\\): sprite lieping_0\\1\n", StandInPlayer.Screen());
            // The label and the slider both come from currentHealth. For example, 85 gives
            // "85/100" and "slider 0.85".
            int hp = Game.Player.GetComponent<ZombieHealth>().currentHealth;
            Assert.Equal("label \"" + hp + "/100\"", Shown("Hp/HpLabel"));
            Assert.Equal("slider " + hp / 100f, Shown("Top/Hp/HpSlider"));
            // The round ends in a loss: the player has died, enemies are cleared and the model's
            // Hp is 0.
            WaitFor(() => Shown("ResultPanel/Bg/Label") != null, 120);
            Assert.Equal("label \"你阵亡了\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("label \"击杀 0\"", Shown("ZombieResultInfoItem(Clone)/ScoreLabel"));
            Assert.False(Game.Player.NetworkIsWin);
            Assert.Equal(0, Game.EnemyRoot.childCount);
            Assert.Equal(0, Singleton<ZombieModel>.Instance.Hp);
        }

        [Fact]
        public void KillStreaksAndCombosCountOnlyWithinTheGateDeltaAndStreaksShowOneAtATime()
        {
            Open();
            Run("click Center/StartHost", "wait 0.2");
            ZombiePlayerController player = Game.Player;
            bool otherRan = false;
            vp_Timer.In(4, () => otherRan = true);
            // A single kill shows no message. The second and third kills come at once: the
            // double-kill message shows first and holds past 2.5 s. The triple-kill message
            // replaces it only after about 3.1 s, so streaks queue rather than overwrite.
            player.OnKill(1);
            Assert.Null(Shown("Bottom/CombMsg/Label"));
            player.OnKill(1);
            player.OnKill(1);
            Assert.Equal("label \"猎鹰 双杀!\"", Shown("Bottom/CombMsg/Label"));
            Run("wait 2.5");
            Assert.Equal("label \"猎鹰 双杀!\"", Shown("Bottom/CombMsg/Label"));
            Run("wait 0.6");
            Assert.Equal("label \"猎鹰 三杀!\"", Shown("Bottom/CombMsg/Label"));
            Assert.Equal("label \"击杀 3\"", Shown("Score/Label"));
            Assert.Equal(3, Game.GetAllPlayerKillCount());
            Run("wait 0.1");
            // Three hits 0.1 s apart raise the combo sprite to 3.
            foreach (int hits in new[] { 1, 2, 3 })
            {
                player.OnHit();
                Run("wait 0.1");
            }
            Assert.Equal("sprite 3", Shown("UI_Effect_lianji(Clone)/lianji_bg/0"));

            // Past the gate's 3 s both counts start again; a timer of another kind still ran.
            Run("wait 3.5");
            Assert.Null(Shown("Bottom/CombMsg/Label"));
            Assert.True(otherRan);
            player.OnKill(1);
            Assert.Null(Shown("Bottom/CombMsg/Label"));
            player.OnHit();
            Run("wait 0.1");
            player.OnHit();
            Assert.Equal("sprite 2", Shown("UI_Effect_lianji(Clone)/lianji_bg/0"));
            player.OnKill(1);
            Assert.Equal("label \"猎鹰 双杀!\"", Shown("Bottom/CombMsg/Label"));
        }

        [Fact]
        public void GunKeysInTheLobbyAreIgnoredUntilARoundStarts()
        {
            Open();
            ConnectGun();
            var log = new StringWriter();
            TextWriter errors = Console.Error;
            Console.SetError(log);
            Run("gun key 8 down", "gun key 8 up", "gun key 2 down", "gun key 2 up", "gun key 1 down", "gun key 1 up", "wait 0.1");
            Console.SetError(errors);
            Assert.DoesNotContain(log.ToString().Split('\n'), l => l.StartsWith("Exception: "));
            Assert.Equal("label \"创建房间\"", Shown("Lobby/Center/StartHost/Label"));
        }

        [Fact]
        public void WaveRowsComeAfterTheirTimeGapsWithTheirMonstersOnTheirPaths()
        {
            Open();
            // The first wave row comes after about 2 s: nothing at 1.9 s, and one enemy of type 01
            // by 2.1 s near z 23 to 24.6.
            Run("click Center/StartHost", "wait 1.9");
            Assert.Equal(0, Game.EnemyRoot.childCount);
            Run("wait 0.2");
            Assert.Equal("label \"波次 1/3\"", Shown("Wave/Label"));
            ZombieEnemy first = Game.EnemyRoot.GetComponentInChildren<ZombieEnemy>();
            Assert.StartsWith("ZombieEnemy_01", first.name);
            Assert.InRange(first.transform.position.z, 23, 24.6f);
            // By 4 s later there are three enemies, still in wave 1. After 6 s more there are six,
            // wave 2 has begun, and two of them are type 02.
            Run("wait 4");
            Assert.Equal(3, Game.EnemyRoot.childCount);
            Assert.Equal("label \"波次 1/3\"", Shown("Wave/Label"));
            Run("wait 6");
            Assert.Equal(6, Game.EnemyRoot.childCount);
            Assert.Equal("label \"波次 2/3\"", Shown("Wave/Label"));
            Assert.Equal(2, Game.EnemyRoot.GetComponentsInChildren<ZombieEnemy>().Count(e => e.name.StartsWith("ZombieEnemy_02")));
            // A Runner (Hp 40) falls at the third rifle hit (Damage 15).
            ZombieEnemy runner = Game.EnemyRoot.GetComponentsInChildren<ZombieEnemy>().First(e => e.name.StartsWith("ZombieEnemy_02"));
            ZombieWeaponData rifle = MonoSingleton<ConfigManager>.Instance.ZombieWeaponTable.DataByType(1002);
            // Traced: 15 + 15 = 30 leaves the runner standing at 40 Hp, and the third hit reaches
            // 45, which kills it. The fallen body is removed within 1.1 s, taking the count from 6
            // to 5.
            for (int i = 0; i < 2; i++)
            {
                runner.BeHit(rifle.Damage, Game.Player);
            }
            Assert.Equal(0, Game.Player.killZombieCount);
            runner.BeHit(rifle.Damage, Game.Player);
            Assert.Equal(1, Game.Player.killZombieCount);
            Assert.Equal("label \"击杀 1\"", Shown("Score/Label"));
            Run("wait 1.1");
            Assert.Equal(5, Game.EnemyRoot.childCount);
        }

        [Fact]
        public void LeavingARoundStopsTheHostAndTheNextRoomStartsAFreshRound()
        {
            Open();
            Run("click Center/StartHost", "wait 2.5");
            // One kill is scored before exiting, so that the next round can be checked for a fresh
            // kill count.
            Game.Player.OnKill(1);
            Run("click TopLeft/ExitBtn", "wait 0.1");
            Assert.Equal("label \"已退出战斗\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal(0, Game.EnemyRoot.childCount);
            Assert.Equal(0, Game.PlayerRoot.childCount);
            Assert.False(NetworkServer.active);
            // After 3 s a new host starts with reset counts and one player. Its first wave again
            // comes about 2 s later with one enemy.
            Run("wait 3", "click Center/StartHost", "wait 0.2");
            Assert.Equal("label \"猎鹰\"", Shown("Player/SelfPlayerLabel"));
            Assert.Equal("label \"击杀 0\"", Shown("Score/Label"));
            Assert.Equal("label \"6/6\"", Shown("Bullet/BulletLabel"));
            Assert.Equal(1, Game.PlayerRoot.childCount);
            Run("wait 2");
            Assert.Equal("label \"波次 1/3\"", Shown("Wave/Label"));
            Assert.Equal(1, Game.EnemyRoot.childCount);
        }

        [Fact]
        public void FindRoomsListsZombieRoomsBroadcastOnTheLanAndJoinStartsTheClient()
        {
            Open();
            // Each broadcaster sends every 100 ms on the game's discovery port, which a free port
            // keeps apart from other runs on the machine.
            int broadcastPort = FreeUdpPort();
            Game.Broadcaster.GetComponent<ZombieClientDiscovery>().broadcastPort = broadcastPort;
            foreach (int port in new[] { 7777, ZombieNetworkMgr.PORT1 + 1 })
            {
                var host = new GameObject("OtherHost").AddComponent<NetworkDiscovery>();
                host.broadcastPort = broadcastPort;
                host.broadcastData = "NetworkManager:localhost:" + port;
                host.broadcastInterval = 100;
                host.Initialize();
                host.StartAsServer();
            }
            Run("click Center/DiscoveryBtn");
            // The broadcasts take real time to come.
            WaitFor(() =>
            {
                Thread.Sleep(20);
                return Shown("ZombieRoomInfoItem(Clone)/IpLabel") != null;
            }, 10);
            Run("wait 0.5");
            Assert.Equal("label \"127.0.0.1(7788)\"", Shown("ZombieRoomInfoItem(Clone)/IpLabel"));
            Assert.Equal("label \"房间1\"", Shown("ZombieRoomInfoItem(Clone)/RoomLabel"));
            Assert.Equal("label \"加入\"", Shown("ZombieRoomInfoItem(Clone)/JoinBtn/Label"));
            // Exactly one row is listed, and the host on port 7777 never appears.
            Assert.Single(StandInPlayer.Screen().Split('\n'), l => l.EndsWith("/IpLabel: label \"127.0.0.1(7788)\""));
            Assert.DoesNotContain("(7777)", StandInPlayer.Screen());
            // Joining starts a client on the address and port shown in the row.
            Run("click ZombieRoomInfoItem(Clone)/JoinBtn");
            Assert.NotNull(NetworkManager.singleton.client);
            Assert.Equal(7788, NetworkManager.singleton.networkPort);
            Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
        }

        /// <summary>
        /// Hear delivers each broadcast straight to the discovery under an IPv4-mapped address,
        /// without UDP. The rows appear in the order heard, and two hosts on the same port stay
        /// separate because each is listed by its own address.
        /// </summary>
        [Theory]
        [InlineData(SceneType.ZombieScene, ViewType.ZombieView)]
        [InlineData(SceneType.Fieldrunners, ViewType.FieldrunnersView)]
        public void RoomsOfHostsAtOtherAddressesAreListedEachAtItsOwnAddressEvenOnTheSamePort(SceneType scene, ViewType view)
        {
            Open(scene, view);
            var discovery = Game.Broadcaster.GetComponent<ZombieClientDiscovery>();
            discovery.broadcastPort = FreeUdpPort();
            Run("click Center/DiscoveryBtn");
            // Three other hosts broadcast in turn.
            Hear(discovery, "127.0.0.2", "NetworkManager:localhost:7788");
            Hear(discovery, "127.0.0.3", "NetworkManager:localhost:7788");
            Hear(discovery, "127.0.0.4", "NetworkManager:localhost:7789");
            string[] rows = StandInPlayer.Screen().Split('\n').Where(l => l.Contains("ZombieRoomInfoItem(Clone)/IpLabel: ")).ToArray();
            Assert.Equal(new[] { "127.0.0.2(7788)", "127.0.0.3(7788)", "127.0.0.4(7789)" }, rows.Select(l => l.Split('"')[1]));
        }
    }
}
