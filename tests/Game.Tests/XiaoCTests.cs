// J21: the XiaoC screens, driven from XiaoCDemo's buttons on the XiaoCPlayer object.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Dispose is re-implemented explicitly, so a call through IDisposable, as xUnit makes, reaches
    /// this method rather than EngineTest's. This turns RunOnGUI off before the engine is reset, so
    /// later test classes never run with it on.
    /// </summary>
    public class XiaoCTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Runs after EngineTest's constructor has reset the engine. The gun layer is created
        /// before XiaoCManager, whose views read its root and language. The closing 0.1 s wait runs
        /// a frame before any test clicks.
        /// </summary>
        public XiaoCTests()
        {
            // The gun layer holds ARGunUIRoot and the language (English by default) the UGUI views read.
            ArGunImpl.CreateArGunImpl("ArGunGame", 100, new DefaultIDSImpl());
            XiaoCManager.CreateXiaoCManager();
            EngineLoop.RunOnGUI = true;
            Run("wait 0.1");
        }

        void IDisposable.Dispose()
        {
            EngineLoop.RunOnGUI = false;
            Dispose();
        }

        /// <summary>
        /// Each command is followed by its own 0.1 s wait, and the screen is read once, after the
        /// last one. For example, Screen("a", "b") runs a, wait 0.1, b, wait 0.1, then returns the
        /// printout.
        /// </summary>
        static string Screen(params string[] commands)
        {
            foreach (var c in commands)
            {
                Run(c, "wait 0.1");
            }
            return StandInPlayer.Screen();
        }

        [Fact]
        public void LoginRefusesEmptyAndWrongThenModeAndHealthDataShow()
        {
            string s = Screen("click 登录窗口", "click Root/LoginBtn");
            Assert.Contains("XCLogin(Clone)/Root/Title: text \"XiaoC Login\"", s);
            Assert.Contains("XCLogin(Clone)/Root/QuickLoginBtn/Text: text \"Quick login\"", s);
            Assert.Contains("root/Msg: text \"User name or password cannot be empty\"", s);

            // The quoted caption "User name or password cannot be empty" shows for an empty form,
            // while 654321 gives the input-error message. In both cases the login view stays open.
            s = Screen("type Root/Account xiaoc", "type Root/Password 654321", "click Root/LoginBtn");
            Assert.Contains("root/Msg: text \"Account password input error please try again\"", s);
            Assert.Contains("XCLogin", s);

            // Only the password is retyped; the account field keeps "xiaoc". On success both the
            // login view and its message close, and mode select opens on the common pattern.
            s = Screen("type Root/Password 123456", "click Root/LoginBtn");
            Assert.DoesNotContain("XCLogin", s);
            Assert.DoesNotContain("root/Msg", s);
            Assert.Contains("XCModeSelect(Clone)/Root/Msg/Msg: text \"Common pattern\"", s);
            Assert.Contains("NormalMode/Image_h: image XCMode_h", s);

            s = Screen("click Root/HealthMode");
            Assert.Contains("XCModeSelect(Clone)/Root/Msg/Msg: text \"Health model\"", s);
            Assert.Contains("HealthMode/Image_h: image XCMode_h", s);
            Assert.False(XiaoCManager.Instance.IsNormalMode);

            s = Screen("click 健康数据窗口");
            Assert.DoesNotContain("XCModeSelect", s);
            Assert.Contains("XCHealthData(Clone)/Root/Waist: text \"Waist movement\"", s);
            Assert.Contains("XCHealthData(Clone)/Root/Waist/Val: text \"12 times\"", s);
            Assert.Contains("XCHealthData(Clone)/Root/Neck/Val: text \"8 times\"", s);
            Assert.Contains("XCHealthData(Clone)/Root/Shoulder/Val: text \"5 times\"", s);

            Assert.DoesNotContain("XCHealthData", Screen("click Root/OKBtn"));
        }

        [Fact]
        public void StartReportsTheChosenModeAndTheViewsOpenAgain()
        {
            // The list given to OpenLoginView also receives the mode select's result. Quick login
            // adds true, choosing Health adds true, and the reopened view's default common pattern
            // adds false.
            var got = new List<bool>();
            XiaoCManager.Instance.OpenLoginView(got.Add);
            Screen("click Root/QuickLoginBtn");
            Assert.Equal(new[] { true }, got);

            Screen("click 模式选择窗口", "click Root/HealthMode", "click Root/SelectModeBtn");
            Assert.Equal(new[] { true, true }, got);
            // A reopened mode select starts again on the common pattern rather than keeping the
            // earlier Health choice.
            string s = Screen("click 模式选择窗口");
            Assert.Contains("XCModeSelect(Clone)/Root/Msg/Msg: text \"Common pattern\"", s);
            Screen("click Root/SelectModeBtn");
            Assert.Equal(new[] { true, true, false }, got);

            // Each OpenHealthDataView call keeps its own close callback. OK runs it once, and the
            // view can be opened again after closing, so two rounds give closed == 2.
            int closed = 0;
            XiaoCManager.Instance.OpenHealthDataView(1, 2, 3, () => closed++);
            Screen("click Root/OKBtn");
            XiaoCManager.Instance.OpenHealthDataView(4, 5, 6, () => closed++);
            s = Screen("click Root/OKBtn");
            Assert.Equal(2, closed);
            Assert.DoesNotContain("XCHealthData", s);
        }
    }
}
