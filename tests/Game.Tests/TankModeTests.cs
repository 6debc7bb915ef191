/*
 * Plays the tank mode through the whole engine: it boots to the menu, connects a gun, changes to
 * TankScene and then drives the lobby, the gun's keys and sticks, the gyro and tilt. Checks read
 * dump text for a path with Shown, which yields null when the node is absent. Face turns the hull
 * on stick 2 until the camera points at a target, Hunt uses it to aim at the nearest enemy and
 * fire until a kill count is reached, and DropCrate spawns a crate on the server. Rounds are
 * hosted on one side, and extra tanks are spawned directly on the server to stand for other
 * players.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    public class TankModeTests : EngineTest
    {
        static TankGame Game => MonoSingleton<TankGameBase>.Instance as TankGame;

        /// <summary>Boot with the phone upright (on a phone with a gyroscope) and a gun connected, then the mode's lobby.</summary>
        static void Open(bool gyro = true)
        {
            // A one-second wait lets the menu open; with gyro false the gun layer measures the
            // attitude itself.
            BootToMenu();
            Run("wait 1");
            ConnectGun(gyro);
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.TankScene, ViewType.TankView);
            Run("wait 0.5");
        }

        /// <summary>
        /// StartHost brings up the side choice, and the named button joins that group.
        /// </summary>
        static void Host(string side) => Run("click Center/StartHost", "click Group/" + side, "wait 0.2");

        /// <summary>Turns the tank on the gun's stick 2 until its camera faces the point, then lets the stick go.</summary>
        static void Face(Vector3 point)
        {
            // At most 600 steps of 0.03 s; each step steers toward the point, and the loop ends
            // once the camera is within 2 degrees of it.
            for (int i = 0; i < 600; i++)
            {
                Transform cam = Game.Player.cam.transform;
                Vector3 f = cam.forward, d = point - cam.position;
                // The signed angle in the ground plane comes from atan2 of the cross and dot
                // products: forward (0,0,1) and direction (1,0,0) give atan2(1, 0), which is 90
                // degrees.
                double angle = Math.Atan2(f.z * d.x - f.x * d.z, f.x * d.x + f.z * d.z) * 180 / Math.PI;
                if (Math.Abs(angle) < 2)
                {
                    break;
                }
                // A positive angle pushes stick 2 to 20, a negative one to 80, and 50 is the
                // centre.
                Run("gun rocker 2 " + (angle > 0 ? 20 : 80), "wait 0.03");
            }
            // The stick is centred again so the hull stops turning.
            Run("gun rocker 2 50");
        }

        /// <summary>Aims at the nearest enemy tank and pulls the trigger until the player has destroyed that many.</summary>
        static void Hunt(int kills, float seconds)
        {
            // Each pass adds 0.1 to t; once t reaches the limit the assertion fails with the
            // screen dump.
            for (float t = 0; Game.Player.killTankCount < kills; t += 0.1f)
            {
                Assert.True(t < seconds, kills + " kills not within " + seconds + " s:\n" + StandInPlayer.Screen());
                Vector3 me = Game.Player.transform.position;
                // The nearest enemy is picked by distance from the player, again on every pass.
                TankEnemy enemy = Game.EnemyRoot.GetComponentsInChildren<TankEnemy>().OrderBy(e => (e.transform.position - me).magnitude).FirstOrDefault();
                if (enemy != null)
                {
                    Face(enemy.transform.position);
                    Run("gun key 1 down");
                }
                // Key 1 goes up on every pass, so each pass is a separate pull; with no enemy the
                // pass only waits.
                Run("wait 0.1", "gun key 1 up");
            }
        }

        /// <summary>A crate of that kind dropped at the position, as a destroyed enemy tank leaves one.</summary>
        static TankBaoxiang DropCrate(ETankProp kind, Vector3 position)
        {
            // The crate comes from the TankGame bundle, hangs under EffectRoot and is spawned on
            // the server so that clients see it.
            GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.TankGame, "Baoxiang/TankBaoxiang");
            go.GetComponent<TankBaoxiang>().type = kind;
            go.transform.SetParent(Game.EffectRoot);
            go.transform.position = position;
            NetworkServer.Spawn(go);
            return go.GetComponent<TankBaoxiang>();
        }

        [Fact]
        public void HostedRoundOnTheChosenSideIsFoughtInWavesToTheResultsAndBackToTheMenu()
        {
            Open();
            Assert.Equal("label \"创建房间\"", Shown("Lobby/Center/StartHost/Label"));
            Assert.Null(Shown("Game/Top/Hp/HpLabel"));
            Run("click Center/StartHost");
            // After StartHost the group choice shows, with the enemy-side button.
            Assert.Equal("sprite group_enemy", Shown("Group/EnemyBtn"));
            Run("click Group/EnemyBtn", "wait 0.2");
            Assert.Null(Shown("Lobby/Center/StartHost/Label"));
            Assert.Equal(ETankGroup.Enemy, Game.Player.Group);
            // Joining the enemy side shows a join toast with the player's name in red.
            Assert.Equal("label \"[FF4040]猎鹰[-] 加入了战斗\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("label \"100/100\"", Shown("Hp/HpLabel"));
            Assert.Equal("sprite 01", Shown("Player/Icon"));
            Assert.Equal("label \"列兵\"", Shown("Player/SelfPlayerLabel"));
            Assert.Equal("label \"得分 0\"", Shown("Score/Label"));
            Assert.Equal("label \"人数 1\"", Shown("Member/Label"));
            Assert.Equal("label \"排名 1\"", Shown("Chart/Label"));
            // The cannon starts with 5 rounds loaded and 40 in its pool.
            Assert.Equal("label \"5/40\"", Shown("Bullet/BulletLabel"));
            Assert.Equal("sprite zhunxing11", Shown("UI_Eff_zhanjian_zhunxing11(Clone)"));
            Assert.Equal("label \"波次 0/0\"", Shown("Wave/Label"));
            Run("wait 2");
            // The wave counter starts after about 2 s, moving from 0 of 0 to 1 of 3.
            Assert.Equal("label \"波次 1/3\"", Shown("Wave/Label"));
            Assert.Equal("label \"[FF4040]猎鹰[-]\"", Shown("TankPlayerHpItem(Clone)/PlayerLabel"));
            Assert.Equal("sprite touxiang1", Shown("TankPlayerHpItem(Clone)/Icon"));

            // Turned on stick 2 and firing the cannon: two tanks destroyed in a row make a combo and rank 2.
            Hunt(1, 20);
            // One kill scores 100 and leaves a single crate behind.
            Assert.Equal("label \"得分 100\"", Shown("Score/Label"));
            Assert.Single(Game.EffectRoot.GetComponentsInChildren<TankBaoxiang>());
            // A second kill within 8 s makes a combo message.
            Hunt(2, 8);
            Assert.Equal("label \"猎鹰 双杀!\"", Shown("Bottom/CombMsg/Label"));
            // Another streak message cancels only the hide timer: another pending timer still runs.
            bool otherRan = false;
            // A pending vp_Timer must still fire after a new streak message resets only the
            // message's own hide timer.
            vp_Timer.In(0.5f, () => otherRan = true);
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.TankCombKill, "猎鹰 三杀!");
            Run("wait 0.6");
            Assert.True(otherRan);
            Assert.Equal("sprite 2", Shown("UI_Effect_lianji(Clone)/lianji_bg/0"));
            // Two kills promote the player: icon 02 and a new rank title, with the score at 200.
            Assert.Equal("sprite 02", Shown("Player/Icon"));
            Assert.Equal("label \"下士\"", Shown("Player/SelfPlayerLabel"));
            Assert.Equal("label \"得分 200\"", Shown("Score/Label"));

            // Key8 switches to the machine gun, Key2 reloads it, Key7 opens the aim camera.
            Run("gun key 8 down", "gun key 8 up", "wait 0.6");
            // The machine gun shows 30 loaded and 300 in its pool.
            Assert.Equal("label \"30/300\"", Shown("Bullet/BulletLabel"));
            Run("gun key 1 down", "wait 1", "gun key 1 up");
            // A second of fire spends fewer than 11 rounds, so the magazine reads in the twenties.
            Assert.Matches("label \"2[0-9]/300\"", Shown("Bullet/BulletLabel"));
            Run("gun key 2 down", "gun key 2 up", "wait 0.1");
            Assert.Equal("sprite huandan", Shown("Game/Bottom/Huandan"));
            Run("wait 2");
            Assert.Null(Shown("Game/Bottom/Huandan"));
            // After the 2 s reload the magazine is full again and the pool has dropped into the
            // two hundreds.
            Assert.Matches("label \"30/2[0-9]{2}\"", Shown("Bullet/BulletLabel"));
            Run("gun key 7 down", "gun key 7 up", "wait 0.1");
            Assert.Equal("sprite zhunxing12", Shown("UI_Eff_zhanjian_zhunxing12(Clone)"));
            // Key 7 opens the aim camera: crosshair sprite zhunxing12 and a field of view of 30.
            Assert.Equal(30f, Game.Player.cam.fieldOfView);
            Run("gun key 8 down", "gun key 8 up", "wait 0.1");
            // Back on the cannon, its magazine and pool show what earlier shots left.
            Assert.Matches("label \"[1-5]/3[0-9]\"", Shown("Bullet/BulletLabel"));

            Hunt(5, 60);
            // Five kills within 60 s end the round; the result panel follows within 2 s.
            WaitFor(() => Shown("ResultPanel/Bg/Label") != null, 2);
            Assert.Equal("label \"胜利!\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("label \"第1名\"", Shown("TankResultInfoItem(Clone)/NameLabel"));
            Assert.Equal("label \"猎鹰\"", Shown("TankResultInfoItem(Clone)/PlayerLabel"));
            Assert.Equal("label \"击杀 5\"", Shown("TankResultInfoItem(Clone)/ScoreLabel"));
            Assert.True(Game.Player.NetworkIsWin);
            Assert.Null(Shown("Game/Top/Hp/HpLabel"));
            // Out of the round the gun's keys do nothing: Key8 switches no weapon.
            Run("gun key 8 down", "gun key 8 up", "wait 0.1");
            // WeaponId stays 1001, the cannon's weapon id, after the round ends.
            Assert.Equal(1001, Game.Player.WeaponId);

            Run("click TopLeft/ToLobbyBtn", "wait 0.1");
            Assert.Equal("label \"创建房间\"", Shown("Lobby/Center/StartHost/Label"));
            // Leaving for the lobby shows an exit toast and stops the network server.
            Assert.Equal("label \"已退出战斗\"", Shown("PopupView(Clone)/Label"));
            Assert.False(NetworkServer.active);
            Run("click Lobby/TopLeft/BackBtn", "wait 0.5");
            Assert.Equal("label \"坦克\"", Shown("MainView(Clone)/Center/TankBtn/Label"));
            Assert.Null(Shown("StartHost/Label"));
        }

        [Fact]
        public void TheMachineGunReloadsNoMoreRoundsThanItsPoolHolds()
        {
            Open();
            Host("OwnBtn");
            // 268 of the machine gun's 300 rounds are spent.
            Singleton<TankModel>.Instance.GunBullet = 32;
            Run("gun key 8 down", "gun key 8 up", "wait 0.6");
            Assert.Equal("label \"30/32\"", Shown("Bullet/BulletLabel"));
            Run("gun key 1 down", "wait 1", "gun key 1 up", "gun key 2 down", "gun key 2 up", "wait 2.1");
            int left = Singleton<TankModel>.Instance.GunBullet;
            // After firing and reloading, the pool is below 30 and the magazine holds all of it,
            // so both numbers match: after 7 shots, 25/25.
            Assert.InRange(left, 1, 29);
            Assert.Equal("label \"" + left + "/" + left + "\"", Shown("Bullet/BulletLabel"));
        }

        [Fact]
        public void WithFiveTanksTheHpBoardShowsFour()
        {
            Open();
            Host("OwnBtn");
            for (int i = 0; i < 4; i++)
            {
                // Four more tanks at x = 10, 20, 30 and 40 join the own side.
                GameObject tank = UnityEngine.Object.Instantiate(NetworkManager.singleton.playerPrefab, new Vector3(10 * i + 10, 0, 0), Quaternion.identity);
                NetworkServer.Spawn(tank);
                tank.GetComponent<TankPlayerController>().CallCmdUpdateGroup(ETankGroup.Own, tank.GetComponent<TankPlayerController>().netId.Value);
            }
            Run("wait 1.1");
            Assert.Equal("label \"人数 5\"", Shown("Member/Label"));
            // The HP board lists four of the five tanks.
            Assert.Equal(4, StandInPlayer.Screen().Split('\n').Count(l => l.Contains("TankPlayerHpItem(Clone)/PlayerLabel")));
        }

        [Fact]
        public void TheTankDrivesAndTurnsOnTheSticksTheTurretOnTheGyroAndCratesRepairArmAndPromoteIt()
        {
            Open();
            Host("OwnBtn");
            TankPlayerController player = Game.Player;
            // Losing 50 hp shows 50/100 and swaps the crosshair for its H sprite.
            player.BeHit(50, 0);
            Assert.Equal("label \"50/100\"", Shown("Hp/HpLabel"));
            Assert.Equal("sprite zhunxing11H", Shown("UI_Eff_zhanjian_zhunxing11H(Clone)"));

            // Stick 1 drives the tank forward (-z) onto each crate in turn.
            string[] popups = { "[FF0000]生命值恢复[-]", "[FF0000]炮弹补充[-]", "军衔提升" };
            string[] paths = { "Hp/HpLabel", "Bullet/BulletLabel", "Player/SelfPlayerLabel" };
            string[] effects = { "label \"80/100\"", "label \"5/50\"", "label \"下士\"" };
            ETankProp[] kinds = { ETankProp.Banshou, ETankProp.Paodan, ETankProp.Junxian };
            for (int i = 0; i < 3; i++)
            {
                // Crates lie at z = -10, -20 and -30 along the tank's forward direction.
                TankBaoxiang crate = DropCrate(kinds[i], new Vector3(0, 0, -10 * (i + 1)));
                Run("gun rocker 1 80");
                // A destroyed crate compares equal to null under Unity's equality, which marks it
                // as picked up within 4 s.
                WaitFor(() => crate == null, 4);
                Run("gun rocker 1 50");
                Assert.Equal("label \"" + popups[i] + "\"", Shown("PopupView(Clone)/Label"));
                // Repair raises hp from 50 to 80, shells raise the pool from 40 to 50, and a rank
                // crate promotes the player.
                Assert.Equal(effects[i], Shown(paths[i]));
            }
            // The tank stops short of -30 after picking up the last crate and never drifts
            // sideways.
            Assert.InRange(player.transform.position.z, -28, -25);
            Assert.Equal(0, player.transform.position.x, 3);
            Assert.Equal("sprite 02", Shown("Player/Icon"));

            // Stick 2 turns the hull; the gyro turns the turret on it.
            Run("gun rocker 2 20", "wait 1", "gun rocker 2 50");
            // One second of stick 2 at 20 turns the hull to between 15 and 20 degrees of yaw.
            Assert.InRange(player.transform.eulerAngles.y, 15, 20);
            Transform turret = player.transform.Find("Turret");
            // Shifting by 180, wrapping and shifting back maps 359.5 to -0.5, so the check holds
            // on either side of zero.
            Assert.InRange((turret.localEulerAngles.y + 180) % 360 - 180, -1, 1);
            Run("gyro 0 0 20", "wait 0.1");
            // Rolling the gyro by 20 turns the turret to about 340 degrees, that is -20.
            Assert.InRange(turret.localEulerAngles.y, 339, 341);
        }

        [Fact]
        public void OnAPhoneWithoutAGyroscopeTheTurretTurnsOnTheTilt()
        {
            // No gyro command: the attitude stays still through the gun layer's 5 s measurement.
            Open(false);
            Host("OwnBtn");
            Transform turret = Game.Player.transform.Find("Turret");
            Run("wait 1");
            Assert.InRange((turret.localEulerAngles.y + 180) % 360 - 180, -1, 1);
            Run("tilt 0.5 0 -0.85", "wait 1");
            // Without a gyroscope the gravity tilt turns the turret to about 180 degrees.
            Assert.InRange(turret.localEulerAngles.y, 170, 190);
        }

        [Fact]
        public void ATankDestroyedByTheOtherSideScoresForItsKillerAndComesBackWhileOthersFight()
        {
            Open();
            Host("OwnBtn");
            GameObject otherTank = UnityEngine.Object.Instantiate(NetworkManager.singleton.playerPrefab, new Vector3(0, 0, -30), Quaternion.identity);
            NetworkServer.Spawn(otherTank);
            TankPlayerController other = otherTank.GetComponent<TankPlayerController>();
            // The second tank at z = -30 joins the enemy side, so its shells can hurt the player.
            other.CallCmdUpdateGroup(ETankGroup.Enemy, other.netId.Value);
            Assert.Equal("label \"人数 2\"", Shown("Member/Label"));
            Assert.Equal("label \"[FF4040]猛虎[-] 加入了战斗\"", Shown("PopupView(Clone)/Label"));

            // A player's shells hurt only the other side.
            TankWeaponData cannon = MonoSingleton<ConfigManager>.Instance.TankWeaponTable.DataByType(1001);
            Game.Player.CallCmdCreateBullet(cannon, otherTank.transform.position + Vector3.up, new Vector3(0, 1, -4));
            other.CallCmdCreateBullet(cannon, new Vector3(0, 1, 0), new Vector3(0, 1, -26));
            Run("wait 0.5");
            // One cannon shell takes 50 hp from each tank.
            Assert.Equal(50, other.GetComponent<TankHealth>().currentHealth);
            Assert.Equal("label \"50/100\"", Shown("Hp/HpLabel"));
            other.CallCmdCreateBullet(cannon, new Vector3(0, 1, 0), new Vector3(0, 1, -26));
            Run("wait 0.5");
            // One toast at a time: the kill tip to all takes the place of the victim's own message.
            Assert.Equal("label \"[FF4040]猛虎[-] 击毁了 [0080FF]猎鹰[-]\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("label \"排名 2\"", Shown("Chart/Label"));
            Assert.Equal(100, other.currScore);
            Assert.Equal(1, other.killTankCount);
            // The killer scores 100 and one kill, the player drops to rank 2, and IsStart is false
            // while he is down.
            Assert.False(Game.IsStart);

            Game.Player.transform.position = new Vector3(5, 0, 5);
            Run("wait 5");
            Assert.True(Game.IsStart);
            // After 5 s the player comes back at the origin, wherever he was moved, with full hp
            // and a fresh cannon.
            Assert.Equal(Vector3.zero, Game.Player.transform.position);
            Assert.Equal("label \"100/100\"", Shown("Hp/HpLabel"));
            Assert.Equal("label \"5/40\"", Shown("Bullet/BulletLabel"));
            // No result panel shows, since the round goes on.
            Assert.Null(Shown("ResultPanel/Bg/Label"));
        }

        [Fact]
        public void EnemyTanksCloseInAndShellThePlayerUntilTheRoundIsLost()
        {
            Open();
            Host("OwnBtn");
            Run("wait 2.1");
            TankEnemy first = Game.EnemyRoot.GetComponentInChildren<TankEnemy>();
            Assert.StartsWith("TankEnemy_01", first.name);
            // The first enemy appears between z = -62.5 and -56.5.
            Assert.InRange(first.transform.position.z, -62.5f, -56.5f);
            WaitFor(() => Shown("Hp/HpLabel") != "label \"100/100\"", 40);
            // It stops between 24 and 26 units from the origin before its first hit.
            Assert.InRange(first.transform.position.magnitude, 24, 26);
            Assert.Equal("label \"" + Game.Player.GetComponent<TankHealth>().currentHealth + "/100\"", Shown("Hp/HpLabel"));
            // The player is worn down within 150 s; a short wait later every enemy is removed.
            WaitFor(() => Shown("ResultPanel/Bg/Label") != null, 150);
            Assert.Equal("label \"你的坦克被击毁了\"", Shown("PopupView(Clone)/Label"));
            Assert.Equal("label \"击杀 0\"", Shown("TankResultInfoItem(Clone)/ScoreLabel"));
            Assert.False(Game.Player.NetworkIsWin);
            Run("wait 0.1");
            Assert.Equal(0, Game.EnemyRoot.childCount);
        }

        [Fact]
        public void ARoomFoundOnTheLanIsJoinedOnTheSidePicked()
        {
            Open();
            int broadcastPort = FreeUdpPort();
            Game.Broadcaster.GetComponent<TankClientDiscovery>().broadcastPort = broadcastPort;
            NetworkDiscovery otherPhone = new GameObject("OtherPhone").AddComponent<NetworkDiscovery>();
            otherPhone.broadcastPort = broadcastPort;
            // The broadcast names another address, but the room list shows the sender's loopback
            // address with port 7797.
            otherPhone.broadcastData = "NetworkManager:192.168.1.7:" + TankNetworkMgr.PORT1;
            otherPhone.Initialize();
            otherPhone.StartAsServer();
            // The room is announced every second of real time.
            StandInPlayer.Paced = true;
            Run("click Center/DiscoveryBtn");
            WaitFor(() => Shown("TankRoomInfoItem(Clone)/IpLabel") != null, 5);
            Assert.Equal("label \"127.0.0.1(7797)\"", Shown("TankRoomInfoItem(Clone)/IpLabel"));
            Assert.Equal("label \"房间1\"", Shown("TankRoomInfoItem(Clone)/RoomLabel"));
            Run("click TankRoomInfoItem(Clone)/JoinBtn", "click Group/EnemyBtn", "wait 0.1");
            Assert.Equal(ETankGroup.Enemy, Game.Group);
            Assert.NotNull(NetworkManager.singleton.client);
            Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
            Assert.Equal(7797, NetworkManager.singleton.networkPort);
        }

        [Fact]
        public void RoomsOnTwoHostsWithTheSamePortAreBothListed_PastABroadcastWithNoPort()
        {
            Open();
            TankClientDiscovery discovery = Game.Broadcaster.GetComponent<TankClientDiscovery>();
            discovery.broadcastPort = FreeUdpPort();
            Run("click Center/DiscoveryBtn", "wait 0.1");
            // A broadcast without a numeric port is ignored; the rest are listed in the order they
            // were heard, two of them on the same port.
            Hear(discovery, "192.168.1.6", "NetworkManager:192.168.1.6:port");
            Hear(discovery, "192.168.1.7", "NetworkManager:192.168.1.7:" + TankNetworkMgr.PORT1);
            Hear(discovery, "192.168.1.8", "NetworkManager:192.168.1.8:" + TankNetworkMgr.PORT1);
            Hear(discovery, "192.168.1.9", "NetworkManager:192.168.1.9:" + (TankNetworkMgr.PORT1 + 1));
            string[] rooms = StandInPlayer.Screen().Split('\n').Where(l => l.Contains("TankRoomInfoItem(Clone)/IpLabel")).ToArray();
            Assert.Equal(3, rooms.Length);
            Assert.EndsWith("label \"192.168.1.7(" + TankNetworkMgr.PORT1 + ")\"", rooms[0]);
            Assert.EndsWith("label \"192.168.1.8(" + TankNetworkMgr.PORT1 + ")\"", rooms[1]);
            Assert.EndsWith("label \"192.168.1.9(" + (TankNetworkMgr.PORT1 + 1) + ")\"", rooms[2]);
        }
    }
}
