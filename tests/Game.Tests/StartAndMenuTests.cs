/*
 * Checks the first screen after start in-process, then runs whole player processes with
 * newline-separated scripts and reads each "screen" command's dump by index along with the exit
 * code.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartAndMenuTests : EngineTest
    {
        [Fact]
        public void StartShowsMainViewInTheSavedLanguageWithLangViewOverIt()
        {
            // The language is saved before boot, so start-up reads EN back and ticks Checkbox2.
            PlayerPrefs.SetInt("IDS", (int)IDS.EN);
            BootToMenu();
            Run("wait 1");
            string screen = StandInPlayer.Screen();
            Assert.Equal(IDS.EN, AppManager.Instance.IDS);
            Assert.Contains("MainView(Clone)/Center/HxtxBtn/Label: label \"Frontline Raid\"", screen);
            Assert.Contains("LangView(Clone)/Center/List/Grid/Checkbox2: toggle on", screen);
            // LangView comes before MainView in the dump, as the view shown over it.
            Assert.True(screen.IndexOf("LangView") < screen.IndexOf("MainView"), screen);
        }
    }

    public class PlayerProcessTests
    {
        [Fact]
        public void JszdToastShowsText75ThenGoes()
        {
            // The first dump is the menu, the second is 0.5 s after the click with the toast, and
            // the third, 3 s later, shows it gone.
            var run = PlayerRun.Start("wait 2\nscreen\nclick Center/JszdBtn\nwait 0.5\nscreen\nwait 3\nscreen\nquit\n");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("MainView(Clone)/Center/JszdBtn/Label: label \"机战争夺\"", run.Screen(0));
            Assert.DoesNotContain("PopupView", run.Screen(0));
            Assert.Contains("PopupView(Clone)/Label: label \"敬请期待\"", run.Screen(1));
            Assert.DoesNotContain("PopupView", run.Screen(2));
        }

        [Fact]
        public void ExitSureEndsThePlayer()
        {
            // The sure click in the exit dialog ends the player, which exits with code 0.
            var run = PlayerRun.Start("wait 2\nclick TopLeft/ExitBtn\nwait 0.5\nscreen\nclick center/surebutton\nwait 1\nscreen\n");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("center/message/context: label \"确定要退出游戏吗？\"", run.Screen(0));
            Assert.Single(run.Output.Split("--- screen ---"), s => s.Contains("---")) ;
        }
    }
}
