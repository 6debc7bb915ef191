/*
 * Drives the booted game through its menus with script commands and checks the screen dump, the
 * saved language, the sound switches, the help steps and the dialogs. Each test first calls Menu,
 * which boots to the main menu and waits a second so that the language view opened over it is up.
 * The commands then go to Run, and Screen reads the dump again after each step. Assertions match
 * dump lines of the form path, colon, then a label text, sprite name or toggle state. The music
 * test sends Console output into a StringWriter to see which one-shot effects played, and always
 * restores it in finally.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// The dump is read again on each call, so a test must call Screen after Run to see the
        /// effect of its commands.
        /// </summary>
        static string Screen() => StandInPlayer.Screen();

        void Menu()
        {
            BootToMenu();
            // The one-second wait lets the main view and the language view over it finish opening
            // before any click.
            Run("wait 1");
        }

        [Fact]
        public void LangViewSureSavesTheCheckedLanguageAndRedrawsTheMenu()
        {
            Menu();
            // Checkbox2 is the English entry: after it and the sure button, the language is EN and
            // the dump is checked after a short wait.
            Run("click Checkbox2", "click Center/SureBtn", "wait 0.2");
            Assert.Equal(IDS.EN, AppManager.Instance.IDS);
            // The choice is stored under the PlayerPrefs key "IDS" as the enum's int, which is
            // what a later start reads back.
            Assert.Equal((int)IDS.EN, PlayerPrefs.GetInt("IDS"));
            Assert.DoesNotContain("LangView", Screen());
            // The language view is gone and the menu behind it now carries English labels.
            Assert.Contains("Center/SswgBtn/Label: label \"Zombie Siege\"", Screen());
            // The gun screens read the same language through the IDSImpl the app hands in.
            Assert.Equal(IDSSetting.GetUIIDS(1), IDSSetting.UIIDS[1][1]);
        }

        [Fact]
        public void LangViewSureWithNoChangeKeepsTheLanguage()
        {
            Menu();
            // With no checkbox clicked the sure button keeps the default CN, so the menu keeps its
            // Chinese labels.
            Run("click Center/SureBtn", "wait 0.2");
            Assert.Equal(IDS.CN, AppManager.Instance.IDS);
            Assert.Contains("Center/HxtxBtn/Label: label \"火线突袭\"", Screen());
        }

        [Fact]
        public void ConfigLanguagePopupRelabelsConfigAndMenu()
        {
            Menu();
            // The language view is cancelled first so that the config button under it can be
            // clicked; the select command then picks English from the popup list.
            Run("click Center/CancelBtn", "click BottomLeft/ConfigBtn", "wait 0.2", "select Center/LangList English");
            Assert.Equal((int)IDS.EN, PlayerPrefs.GetInt("IDS"));
            // Both the open config view and the main view behind it are relabelled at once.
            Assert.Contains("ConfigView(Clone)/Center/Title/Label: label \"Settings\"", Screen());
            Assert.Contains("MainView(Clone)/Center/TankBtn/Label: label \"Tank\"", Screen());
        }

        [Fact]
        public void SwitchesFlipTheirFlagsShowOnOffAndMuteSound()
        {
            Menu();
            // Every switch is clicked once; all three flags read false afterwards, so each click
            // turned an on switch off.
            Run("click BottomLeft/ConfigBtn", "wait 0.2", "click Center/SoundSwith", "click Center/VibrateSwith", "click Center/HuandanSwith");
            string screen = Screen();
            Assert.False(GameConfig.OpenSFX || GameConfig.OpenVibrate || GameConfig.OpenHuandan);
            // An off switch shows its Off child with the Off sprite, and its On child drops out of
            // the dump.
            Assert.Contains("Center/HuandanSwith/Off: sprite Off", screen);
            Assert.DoesNotContain("Center/SoundSwith/On", screen);
            // With sound effects off, PlayAudioEffect returns null, and every music source is set
            // to volume 0.
            Assert.Null(SoundManager.Instance.PlayAudioEffect("Sound_ui_016"));
            Assert.All(SoundManager.Instance.audioSrcBGMList, s => Assert.Equal(0f, s.volume));
            // A second click turns sound back on: the On child returns, an effect plays again and
            // some music source plays above volume 0.
            Run("click Center/SoundSwith");
            Assert.Contains("Center/SoundSwith/On: sprite On", Screen());
            Assert.NotNull(SoundManager.Instance.PlayAudioEffect("Sound_ui_016"));
            Assert.Contains(SoundManager.Instance.audioSrcBGMList, s => s.isPlaying && s.volume > 0f);
        }

        [Fact]
        public void HelpStepsCycleAndStartAgainAfterBack()
        {
            Menu();
            Run("click TopRight/HelpBtn", "wait 0.2");
            // Each Mask click advances one step from Step1 and wraps from Step3 back to Step1, so
            // four clicks show Step2, Step3, Step1, Step2.
            foreach (string step in new[] { "Step2", "Step3", "Step1", "Step2" })
            {
                Run("click HelpView(Clone)/Mask");
                Assert.Contains("HelpView(Clone)/" + step + "/Label2", Screen());
            }
            Run("click HelpView(Clone)/TopLeft/BackBtn", "wait 0.2");
            Assert.DoesNotContain("HelpView", Screen());
            // Reopening starts again at Step1, so one click shows Step2 rather than Step3.
            Run("click TopRight/HelpBtn", "wait 0.2", "click HelpView(Clone)/Mask");
            Assert.Contains("HelpView(Clone)/Step2/Label2", Screen());
        }

        [Fact]
        public void ExitCancelCloses()
        {
            Menu();
            // The dialog's nodes are named in lower case; cancel closes it without asking the
            // application to quit.
            Run("click TopLeft/ExitBtn", "wait 0.2", "click center/cancelbutton", "wait 0.2");
            Assert.DoesNotContain("ExitView", Screen());
            Assert.False(Application.QuitRequested);
        }

        [Fact]
        public void MessageDialogsShowTheirTextsAndRunTheCallbacks()
        {
            Menu();
            var view = (MessageView)Singleton<ViewManager>.Instance.OpenView(ViewType.MessageView, false);
            // Each callback appends its word to ran, so the final string gives both which
            // callbacks ran and their order.
            string ran = "";
            // With both flags false the dialog has no cancel button and its sure button carries
            // the Chinese back label.
            view.ShowMessage("hello", "title", false, false);
            Assert.Contains("center/message/context: label \"hello\"", Screen());
            Assert.DoesNotContain("center/cancelbutton", Screen());
            Assert.Contains("center/surebutton/label: label \"返回\"", Screen());
            // The sure and back callbacks are handed in; this preset sets its own title and
            // message and brings the cancel button in.
            view.NotEnoughBangBangTang(() => ran += "sure", () => ran += "back");
            Assert.Contains("center/title: label \"铀元素不足\"", Screen());
            Assert.Contains("center/message/context: label \"铀元素不足，是否购买？\"", Screen());
            // Cancel runs only the back callback and closes the view, so a new view must be opened
            // before the next call.
            Run("click center/cancelbutton", "wait 0.1");
            Assert.Equal("back", ran);
            Assert.DoesNotContain("MessageView", Screen());
            view = (MessageView)Singleton<ViewManager>.Instance.OpenView(ViewType.MessageView, false);
            // Of ShowReward's two numbers, only the 40 is checked, as the gold label.
            view.ShowReward(3, 40);
            Assert.Contains("center/title: label \"获得奖励\"", Screen());
            Assert.Contains("reward/gold/label: label \"40\"", Screen());
            // BuyCoin on the same view replaces title and message and removes the reward gold node
            // from the dump.
            view.BuyCoin("buy", "coins");
            Assert.Contains("center/title: label \"buy\"", Screen());
            Assert.Contains("center/message/context: label \"coins\"", Screen());
            Assert.DoesNotContain("reward/gold", Screen());
            // The sure button is bound again; its callback appends ",sure", giving "back,sure"
            // after the click.
            view.ListenBtnCallback(() => ran += ",sure", null);
            Run("click center/surebutton");
            Assert.Equal("back,sure", ran);
        }

        [Fact]
        public void StartViewShowsItsTexts()
        {
            Menu();
            Singleton<ViewManager>.Instance.OpenView(ViewType.StartView, false);
            Assert.Contains("StartView(Clone)/Title: label \"欢迎\"", Screen());
            Assert.Contains("StartView(Clone)/Content: label \"连接蓝牙枪，选择模式开始游戏。\"", Screen());
        }

        [Fact]
        public void MusicFadesInAndOutAndEffectsChain()
        {
            Menu();
            var sound = SoundManager.Instance;
            // One-shot effects write "oneshot <name>" lines to the console, which this writer
            // collects.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // A one-second fade-out followed by 1.1 s leaves no music source playing.
                sound.OnPlayBGMFadeOut(1f);
                Run("wait 1.1");
                Assert.DoesNotContain(sound.audioSrcBGMList, s => s.isPlaying);
                sound.OnPlayBGMFadeIn("killerBg", 1f);
                Run("wait 0.5");
                // Halfway through a one-second fade-in the first source's volume lies between 0.2
                // and 0.3; after 1.1 s it equals SoundManager.BgmVolume.
                Assert.InRange(sound.audioSrcBGMList[0].volume, 0.2f, 0.3f);
                Run("wait 0.6");
                Assert.Equal(SoundManager.BgmVolume, sound.audioSrcBGMList[0].volume);
                // The same music fading out and in again: the clip that goes on playing stays loaded.
                sound.OnPlayBGMFadeOut(1f);
                sound.OnPlayBGMFadeIn("killerBg", 1f);
                Run("wait 1.1");
                // Fading the same music out and straight back in leaves the second source playing,
                // and it holds the very clip loaded from Musics/killerBg.
                Assert.True(sound.audioSrcBGMList[1].isPlaying);
                Assert.Same(Resources.Load<AudioClip>("Musics/killerBg"), sound.audioSrcBGMList[1].clip);
                // The three effects play one after another: after 0.5 s the second has not
                // started, and after 2.5 s all three are logged in the given order.
                sound.PlayAudioEffect("10001-ui-dianji", "Sound_ui_016", "Sound_ui_003");
                Run("wait 0.5");
                Assert.DoesNotContain("oneshot Sound_ui_016", output.ToString());
                Run("wait 2");
                string text = output.ToString();
                Assert.True(text.IndexOf("oneshot 10001-ui-dianji") < text.IndexOf("oneshot Sound_ui_016")
                    && text.IndexOf("oneshot Sound_ui_016") < text.IndexOf("oneshot Sound_ui_003"), text);
                // The looping effect plays on audioSrcOnlyPlay and is still playing after 2.5 s.
                sound.PlayAudioLoopEffect("Sound_ui_003");
                Run("wait 2.5");
                Assert.True(sound.audioSrcOnlyPlay.isPlaying);
                sound.PlayAtPoint("Sound_ui_016", Vector3.one, 1f);
                // PlayAtPoint leaves a GameObject named "One shot audio" in the scene.
                Assert.NotNull(GameObject.Find("One shot audio"));
            }
            finally
            {
                // Console is restored even when an assertion fails, so later tests do not write
                // into this test's writer.
                Console.SetOut(console);
            }
        }
    }
}
