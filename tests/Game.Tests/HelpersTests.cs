using System;
using System.Globalization;
using System.IO;
using Assets.Scripts.View;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class HelpersTests : EngineTest
    {
        /// <summary>A new object whose component gets its fields before Awake, as a prefab's would.</summary>
        static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
        {
            // An inactive object holds back Awake and OnEnable until SetActive(true), which runs
            // after setup. A null parent leaves the object at the root.
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent);
            var c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Passes when the vectors differ by less than 0.02 in length; the failure message shows
        /// both.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.02f, expected + " != " + actual);

        static Camera MainCamera(Vector3 euler)
        {
            var cam = Make<Camera>("Main Camera");
            // The MainCamera tag is what Camera.main looks up, so helpers that follow the main
            // camera find this one.
            cam.gameObject.tag = "MainCamera";
            cam.transform.eulerAngles = euler;
            return cam;
        }

        [Fact]
        public void TimedEffectsAppearChangeHideAndGoOnTime()
        {
            var spark = Make<AutoDestroy>("Spark", c => c.LifeTime = 0.5f).gameObject;
            var smoke = Make<DelayToDestroy>("Smoke", c => c.DelayTime = 1f).gameObject;
            var mark = Make<DelayToDestroy>("Mark").gameObject;
            var flash = Make<DelayAppear>("Flash", c => c.DelayTime = 0.5f).gameObject;
            var tip = Make<DelayToDisAppear>("Tip", c => c.DelayTime = 0.5f).gameObject;
            var burnt = new Material { name = "Burnt" };
            // The material changer targets a separate renderer, so the test can see its material
            // go from null to burnt.
            var mesh = new GameObject("Wreck").AddComponent<MeshRenderer>();
            Make<DelayChangeMat>("Wreck", c => { c.DelayTime = 0.5f; c.TargetMat = burnt; c.MeshRender = mesh; });
            var shell = new GameObject("Shell");
            DestoryEffect.Instance.DealyDestory(shell, 1f);
            var keeper = Make<DontDestroy>("Keeper").gameObject;
            // At 0.3 s none of the 0.5 s delays has fired. At 0.7 s they all have, while the 1 s
            // smoke and shell remain. At 1.2 s those are gone too, but mark, which has no delay
            // set, must still exist.
            Run("wait 0.3");
            // Destroyed objects convert to false through Unity's bool operator, which is how these
            // checks see spark and smoke go.
            Assert.True(spark && !flash.activeSelf && tip.activeSelf && mesh.material == null);
            Run("wait 0.4");
            Assert.True(!spark && flash.activeSelf && !tip.activeSelf && mesh.material == burnt && smoke && shell);
            Run("wait 0.5");
            Assert.True(!smoke && !shell && mark);
            // Loading a scene destroys mark but not keeper.
            SceneManager.LoadScene("MainScene");
            Run("wait 0.1");
            Assert.True(keeper && !mark);
        }

        [Fact]
        public void TurningAndFacingHelpersFollowTheirCamera()
        {
            // A yaw of 90 points the camera along +x. After ten frames the billboard must face -x
            // and the health bar +x.
            var cam = MainCamera(new Vector3(0, 90, 0));
            var board = Make<CameraFacing>("Board");
            var wheel = Make<AutoRotate>("Wheel");
            var game = new GameObject("TankGame");
            new GameObject("PlayerRoot").transform.SetParent(game.transform);
            game.AddComponent<TankGame>();
            var prefab = new GameObject("Tank");
            prefab.AddComponent<TankPlayerController>().cam = cam;
            var manager = new GameObject("Network Manager").AddComponent<NetworkManager>();
            manager.playerPrefab = prefab;
            manager.StartHost();
            // The host's player spawn, Tank(Clone), exists after this frame. It is moved under
            // TankGame/PlayerRoot before the health bar is made.
            EngineLoop.Step();
            GameObject.Find("Tank(Clone)").transform.SetParent(game.transform.Find("PlayerRoot"));
            var bar = Make<TankCamFace>("HpBar");
            for (int i = 0; i < 9; i++)
            {
                EngineLoop.Step();
            }
            Near(new Vector3(-1, 0, 0), board.transform.forward);
            Near(new Vector3(1, 0, 0), bar.transform.forward);
            // The wheel must be at -30 degrees about z, within 0.1 degrees, after those frames.
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, -30), wheel.transform.rotation) < 0.1f, wheel.transform.eulerAngles.ToString());
        }

        [Fact]
        public void SizesAndFillsFollowTheirHelpers()
        {
            var fill = Make<UITexture>("Fill");
            // Speed 2 is expected to bring fill near 0.5 after 0.25 s, and drain (isO2Z, counting
            // down from 1) as well. After another second they must sit exactly at 1 and 0.
            fill.gameObject.AddComponent<FillMove>().Speed = 2f;
            var drain = Make<UITexture>("Drain");
            var drainMove = drain.gameObject.AddComponent<FillMove>();
            drainMove.Speed = 2f;
            drainMove.isO2Z = true;
            var bg = Make<UITexture>("Bg");
            // Speedx 0.5 gives uvRect.x about 0.125 after 0.25 s, inside the 0.1–0.15 range.
            Make<TextureMove>("Bg", c => { c.player2bg = bg; c.Speedx = 0.5f; });
            var gun = new GameObject("GunPoint").transform;
            // The spark under GunPoint must keep scale one, while the one without that parent must
            // shrink to 0.1.
            var nearSpark = Make<ZombieGatlingGunHuohua>("Huohua", null, gun).transform;
            var looseSpark = Make<ZombieGatlingGunHuohua>("Huohua").transform;
            var button = new GameObject("Button");
            var box = button.AddComponent<BoxCollider>();
            box.size = new Vector3(100, 50, 0);
            var picture = new GameObject("Picture").transform;
            picture.SetParent(button.transform);
            picture.localScale = new Vector3(0.5f, 1f, 1f);
            // The adjustor is expected to leave the picture at scale (1, 2, 2) and the button's
            // box at 200 by 100, twice its starting 100 by 50.
            picture.gameObject.AddComponent<UiBackgroundAdjustor>();
            Run("wait 0.25");
            Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
            Assert.InRange(drain.fillAmount, 0.4f, 0.6f);
            Assert.InRange(bg.uvRect.x, 0.1f, 0.15f);
            Assert.Equal(0.05f, bg.uvRect.height);
            Run("wait 1");
            Assert.Equal(1f, fill.fillAmount);
            Assert.Equal(0f, drain.fillAmount);
            Assert.Equal(Vector3.one, nearSpark.localScale);
            Assert.Equal(Vector3.one * 0.1f, looseSpark.localScale);
            Assert.Equal(new Vector3(1f, 2f, 2f), picture.localScale);
            Assert.Equal(new Vector3(200, 100, 0), box.size);
        }

        [Fact]
        public void GyroCamerasFollowThePhonesAttitude()
        {
            Boot();
            // Both controllers must end facing +z under attitude 90 0 0.
            Run("gyro 90 0 0", "wait 1");
            var cam = MainCamera(Vector3.zero);
            new GameObject("SceneRoot");
            cam.gameObject.AddComponent<GyroController>();
            var uni = Make<UniGyroController>("Turret", c => c.GyroSettings = new GyroSettings());
            Run("wait 2.5");
            Near(Vector3.forward, cam.transform.forward);
            Near(Vector3.forward, uni.transform.forward);
            // Forward (-0.5, 0, 0.866) is a 30 degree turn to the left, since sin 30 = 0.5 and cos
            // 30 = 0.866. After gyro 60 0 0 the camera instead pitches 30 degrees down, to (0,
            // -0.5, 0.866).
            Run("gyro 60 90 90", "wait 1");
            Near(new Vector3(-0.5f, 0, 0.866f), cam.transform.forward);
            Near(new Vector3(-0.5f, 0, 0.866f), uni.transform.forward);
            Run("gyro 60 0 0", "wait 1");
            Near(new Vector3(0, -0.5f, 0.866f), cam.transform.forward);
        }

        [Fact]
        public void AGyroCameraTurnsTheGyroscopeOnWithoutTheGunLayer()
        {
            // No Boot here, so the gun layer never starts, yet the camera must still follow the
            // gyro.
            Run("gyro 90 0 0");
            var cam = MainCamera(Vector3.zero);
            new GameObject("SceneRoot");
            cam.gameObject.AddComponent<GyroController>();
            Run("gyro 60 0 0", "wait 1");
            Near(new Vector3(0, -0.5f, 0.866f), cam.transform.forward);
        }

        [Fact]
        public void WithoutAGyroTheTurretFollowsTheTilt()
        {
            Boot();
            // With no gyro command given, the gun layer reports no gyroscope after 5.5 s, and the
            // turret must follow the tilt input instead.
            Run("wait 5.5");
            Assert.False(ArGunImpl.Instance.DeviceSupportsGyroscope);
            var uni = Make<UniGyroController>("Turret", c => c.GyroSettings = new GyroSettings());
            Run("wait 2.5");
            Assert.Equal(Vector3.zero, uni.transform.eulerAngles);
            // Tilting right swings the turret's yaw into 90–180 degrees. Tilting back must return
            // it at least 45 degrees toward 0.
            Run("tilt 0.5 0 -0.85", "wait 2");
            float right = uni.transform.eulerAngles.y;
            Assert.InRange(right, 90f, 180f);
            Run("tilt 0 0 -1", "wait 1");
            Assert.InRange(uni.transform.eulerAngles.y, 0f, right - 45f);
        }

        [Fact]
        public void UtilitiesDoWhatTheirCallersAskFor()
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // With level "4" added and PrintWay on, Log.Error writes to the console. After
            // ClearLog the second error must not print: the regex allows exactly one line of
            // [LevelError], a timestamp, [Net] and the text.
            Log.AddLevel("4");
            Log.PrintWay = true;
            Log.Error("Net", "lost");
            Log.ClearLog();
            Log.Error("Net", "silent");
            Console.SetOut(console);
            Assert.Matches(@"^\[LevelError\]\[[-0-9 :]+\] \[Net\] lost\n$", output.ToString());
            var ui = CultureInfo.CurrentUICulture;
            // Russian must give RU and French EN. The UI culture is restored before the assert.
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            string russian = LTLocalization.GetLanguageAB();
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            string french = LTLocalization.GetLanguageAB();
            CultureInfo.CurrentUICulture = ui;
            Assert.Equal(("RU", "EN"), (russian, french));
            var effect = new GameObject("Effect");
            var particles = new GameObject("Fire").AddComponent<ParticleSystem>();
            particles.transform.SetParent(effect.transform);
            particles.gameObject.SetActive(false);
            // The helper must reach the inactive child, giving start size 2 and start speed 10,
            // and set the root's scale to 3 on each axis.
            effect.ScaleParticleSystem(2f, 3f);
            Assert.Equal((2f, 10f, Vector3.one * 3), (particles.startSize, particles.startSpeed, effect.transform.localScale));
            var spinner = Make<UISprite>("Spinner");
            // With scaletime 2, a quarter second must bring the spinner's fill near 0.5.
            spinner.gameObject.AddComponent<ControlRotate>().scaletime = 2f;
            Run("wait 0.25");
            Assert.InRange(spinner.fillAmount, 0.4f, 0.6f);
        }

        /// <summary>
        /// A bare FsmState. The constructor gives it an id and one transition, Go fires a
        /// transition through ChangeTransition, and Stay vetoes any change through
        /// OnCheckAllowChangeState.
        /// </summary>
        class Step : FsmState
        {
            public bool Stay;

            public Step(StateID id, Transition trans, StateID to)
            {
                StateId = id;
                AddTransition(trans, to);
            }

            public void Go(Transition trans) => ChangeTransition(trans);

            public override bool OnCheckAllowChangeState(Transition nextTransition) => !Stay;

            public override void Act()
            {
            }

            protected override void AddStateTransition()
            {
            }
        }

        [Fact]
        public void FsmMovesOnMappedTransitionsUnlessVetoed()
        {
            var idle = new Step(StateID.Idle, Transition.ToRun, StateID.Run);
            var run = new Step(StateID.Run, Transition.ToAtk, StateID.Atk);
            run.AddTransition(Transition.ToDie, StateID.Die);
            var die = new Step(StateID.Die, Transition.ToIdle, StateID.Idle);
            var fsm = new FSMSystem();
            string changes = "";
            // Appends "from>to " for each real move, so the final string lists only the moves that
            // happened.
            fsm.OnStateChanged = (from, to) => changes += from + ">" + to + " ";
            fsm.AddState(idle);
            fsm.AddState(run);
            fsm.AddState(die);
            // The first added state becomes current.
            Assert.Same(idle, fsm.CurrentState);
            // ToDie is not mapped from Idle, so only the ToRun call moves the machine.
            idle.Go(Transition.ToDie);
            idle.Go(Transition.ToRun);
            Assert.True(run.IsCurrentState && !idle.IsCurrentState);
            // ToAtk is mapped from Run, but no Atk state was added, so the machine stays in Run.
            run.Go(Transition.ToAtk);
            Assert.Equal(StateID.Run, fsm.CurrentStateID);
            // ToDie is blocked first by the machine-wide AllowStateChange filter, then by the
            // state's own Stay veto. Only the third attempt reaches Die.
            fsm.AllowStateChange = t => t != Transition.ToDie;
            run.Go(Transition.ToDie);
            fsm.AllowStateChange = null;
            run.Stay = true;
            run.Go(Transition.ToDie);
            Assert.Same(run, fsm.CurrentState);
            run.Stay = false;
            run.Go(Transition.ToDie);
            Assert.Equal((StateID.Die, "Idle>Run Run>Die "), (fsm.CurrentStateID, changes));
        }

        [Fact]
        public void CooldownCountsDownToZeroAndCloses()
        {
            float last = -1f;
            int calls = 0;
            // OpenCd reports the full 0.5 at once. The value is near 0.2 after 0.3 s and reaches 0
            // with the cooldown closed after 0.6 s; after that the call count must not grow.
            var cd = CDManager.Instance.AddCd(0.5f, v => { last = v; calls++; });
            cd.OpenCd();
            Assert.Equal((0.5f, true), (last, cd.IsOpen));
            Run("wait 0.3");
            Assert.InRange(last, 0.1f, 0.3f);
            Run("wait 0.3");
            Assert.Equal((0f, false), (last, cd.IsOpen));
            int closedAt = calls;
            Run("wait 0.3");
            Assert.Equal(closedAt, calls);
        }

        [Fact]
        public void CsvColumnsHoldTheHeaderThenEveryRow()
        {
            string csv = "Id,Name\r\n1, A \r\n2,B\r\n";
            // Each column list starts with its header, and cells are trimmed, so " A " reads "A".
            var data = CsvReader.GetCsvTextData(csv);
            Assert.Equal(new object[] { "Id", "1", "2" }, data["Id"]);
            Assert.Equal(new object[] { "Name", "A", "B" }, data["Name"]);
            // 3 matches the length of each column list: the header plus two rows.
            Assert.Equal(3, CsvReader.GetKeyNum(csv));
            // A short row and a blank line before the last line leave their missing cells empty.
            Assert.Equal(new object[] { "Name", null, null, "B" }, CsvReader.GetCsvTextData("Id,Name\n1\n\n2,B\n")["Name"]);
        }

        [Fact]
        public void ItemsFromTheDatabaseAreEquippedAndShownInTheSlot()
        {
            var db = new GameObject("ItemDatabase").AddComponent<InvDatabase>();
            db.items.Add(new InvBaseItem { id = 7, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 5, iconName = "Sword" });
            db.items.Add(new InvBaseItem { id = 9, name = "Shield", slot = InvBaseItem.Slot.Shield, iconName = "Shield" });
            var hero = new GameObject("Hero");
            // Item 404 is not in the database. One frame later the hero has an InvEquipment with
            // the sword at a level from 3 to 5, and EquipItems is gone.
            hero.AddComponent<EquipItems>().itemIDs = new[] { 7, 404 };
            var icon = new GameObject("Icon").AddComponent<UISprite>();
            var slot = new GameObject("WeaponSlot").AddComponent<UIEquipmentSlot>();
            slot.icon = icon;
            slot.slot = InvBaseItem.Slot.Weapon;
            Run("wait 0.1");
            var equipment = hero.GetComponent<InvEquipment>();
            slot.equipment = equipment;
            var sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
            Assert.True(sword.baseItem == db.items[0] && sword.itemLevel >= 3 && sword.itemLevel <= 5 && hero.GetComponent<EquipItems>() == null);
            Run("wait 0.1");
            Assert.Equal(("Sword", true), (icon.spriteName, icon.enabled));
            // The first click takes the weapon off and clears the icon; the second puts the same
            // item back.
            Run("click WeaponSlot", "wait 0.1");
            Assert.Equal(("", false), (icon.spriteName, icon.enabled));
            Run("click WeaponSlot", "wait 0.1");
            Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon));
            new GameObject("RandomBtn").AddComponent<EquipRandomItem>().equipment = equipment;
            // The shield is read before the click and may be null. The XOR requires the random
            // equip to change exactly one of the two slots.
            var shield = equipment.GetItem(InvBaseItem.Slot.Shield);
            Run("click RandomBtn");
            Assert.True(equipment.GetItem(InvBaseItem.Slot.Weapon) != sword ^ equipment.GetItem(InvBaseItem.Slot.Shield) != shield);
        }
    }
}
