/*
 * Plays whole rounds with no window. Open deletes the prefs file, seeds the saved cash, builds the
 * scene through Scene.Build and runs half a second, so every Awake and Start has run. Steps then
 * use Host.Tap, Host.Frame and button clicks. Checks read the same text screen that Program
 * prints, plus object state and saved prefs. The tests share static engine state and the prefs
 * file in the working folder, so the assembly turns off parallel runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// The game as it is played, run through the start's scene builder on the engine stand-in's
    /// player loop.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// These are read on each use because a reset replaces the managers with new objects.
        /// </summary>
        static UIManager UI => UIManager.instance;
        static GameManager Game => GameManager.instance;
        static string Screen => Program.Screen(UI);

        static void Open(float cash = 0, CraneMode craneMode = CraneMode.Swing)
        {
            // Deleting first stops saved values such as GlobalVolume from one test reaching the
            // next; if the file is missing, nothing happens.
            File.Delete("PlayerPrefs.txt");
            PlayerPrefs.SetFloat("Cash", cash);
            Host.Open(() => Scene.Build(craneMode));
            Run(0.5f);
        }

        static void Run(float seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                Host.Frame(1f / 60);
            }
        }

        // Taps once the crane is near the tower's line (x about 0) to land, or far out to miss.
        static void Drop(bool land, int blocks = 1)
        {
            for (int block = 0; block < blocks; block++)
            {
                // The loop waits while (|x| > threshold) equals land. To land it waits for |x| ≤
                // 0.3, which puts two such drops at most 0.6 apart, inside BlockSize 1. To miss it
                // waits for |x| > 2, at least 1.7 from a block placed within 0.3 of 0. It gives up
                // after 600 frames (10 s).
                for (int i = 0; i < 600 && (Math.Abs(BlockCrane.instance.transform.position.x) > (land ? 0.3f : 2f)) == land; i++)
                {
                    Host.Frame(1f / 60);
                }
                // The tap needs one frame to run, because BlockCrane reads it in Update.
                Host.Tap();
                Host.Frame(1f / 60);
            }
        }

        [Fact]
        public void StartShowsSavedCashAndBobsTheInfoPanel()
        {
            Open(1500);
            Assert.Equal("Score 0 | Cash 1500 | Sound on | Info: tap to drop", Screen);
            float y = UI.InfoUI.anchoredPosition.y;
            Run(0.2f);
            Assert.InRange(UI.InfoUI.anchoredPosition.y, -5f, y - 0.5f);
        }

        [Theory]
        [InlineData(CraneMode.Swing)]
        [InlineData(CraneMode.Slide)]
        public void LandedBlocksStackAndHideTheGroundAboveTheVisibleCount(CraneMode craneMode)
        {
            Open(0, craneMode);
            // After five landings the ground still shows, because 5 is not more than
            // VisibleBlocksOnScreen 5.
            Drop(true, 5);
            Assert.Equal("Score 5 | Cash 0 | Sound on", Screen);
            Assert.True(Game.Ground.gameObject.activeSelf);

            Drop(true);
            // The sixth block makes the count 6, which is more than 5, so the ground is hidden.
            Assert.False(Game.Ground.gameObject.activeSelf);
            int links = 0;
            // The walk follows nextBlock from the lowest block; 6 stacked blocks give 5 links.
            for (Block block = BlockCrane.instance.lowestBlock.GetComponent<Block>(); block.nextBlock != null; block = block.nextBlock.GetComponent<Block>())
            {
                links++;
            }
            Assert.Equal(5, links);
        }

        [Fact]
        public void AMissEndsTheRoundAndBringsTheResultMenuASecondLater()
        {
            Open(999);
            Drop(true);
            Drop(false);
            Assert.False(Game.gameActive);
            // At 0.9 s after the miss no menu shows yet; the check at 1.4 s finds it.
            Run(0.9f);
            Assert.Equal("Score 1 | Cash 999 | Sound on", Screen);
            Run(0.5f);
            // Cash 999 is below RetryCashRequired 1000, so the cash button is shown but disabled.
            Assert.Equal("Score 1 | Cash 999 | Sound on\nMenu: Game Over | 1 WATCH VIDEO | 2 1000 $ (disabled) | 3 RESET", Screen);
        }

        [Fact]
        public void ContinueByCashTakesAndSavesItAndByVideoResumes()
        {
            Open(1000);
            Drop(true);
            Drop(false);
            Run(1.5f);
            UI.MenuButton2.onClick.Invoke();
            Assert.True(Game.gameActive);
            // 1000 − 1000 leaves 0, and that value is already saved when the click returns.
            Assert.Equal(0f, PlayerPrefs.GetFloat("Cash", -1));
            Run(0.5f);
            Assert.Equal("Score 1 | Cash 0 | Sound on", Screen);

            Drop(false);
            Run(1.5f);
            UI.MenuButton1.onClick.Invoke();
            // Landing after the video continue scores 2, so the miss added no block.
            Drop(true);
            Assert.Equal("Score 2 | Cash 0 | Sound on", Screen);
        }

        [Fact]
        public void WithTheGroundHiddenAContinueNeedsMoreThanTheVisibleCountAboveTheLowestBlock()
        {
            // Both cases have the ground hidden; with 6 blocks the continue buttons stay disabled,
            // and with 7 they are enabled.
            foreach ((int blocks, bool enabled) in new[] { (6, false), (7, true) })
            {
                Open(1000);
                Drop(true, blocks);
                Drop(false);
                Run(1.5f);
                Assert.Equal(enabled, UI.MenuButton1.interactable);
                Assert.Equal(enabled, UI.MenuButton2.interactable);
            }
        }

        [Fact]
        public void ResetBuildsTheSceneAgainKeepingCashAndSound()
        {
            Open(700);
            UI.OnUIButtonPress("ToggleSound");
            Drop(true, 6);
            Drop(false);
            Run(1.5f);
            UI.MenuButton3.onClick.Invoke();
            // Six frames cover the reload at the end of one frame and the new Awake and Start in
            // the next.
            Run(0.1f);
            Assert.Equal("Score 0 | Cash 700 | Sound off | Info: tap to drop", Screen);
            Assert.True(Game.Ground.gameObject.activeSelf);
            Assert.True(Game.gameActive);
        }

        [Fact]
        public void PauseSlidesInThePausedMenuAndResumeTakesItAway()
        {
            Open();
            UI.OnUIButtonPress("Pause");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Game.gameActive);
            // These frames run at timeScale 0, with deltaTime 0 and Time.time frozen, yet the menu
            // still slides to x 0.
            Run(0.5f);
            Assert.Equal("Score 0 | Cash 0 | Sound on | Info: tap to drop\nMenu: Paused | 1 RESUME", Screen);
            Assert.Equal(0f, UI.MenuUI.anchoredPosition.x);
            // 130 is 250 − 2·60, because two of the three buttons are hidden.
            Assert.Equal(250f - 2 * 60, UI.MenuUI.sizeDelta.y);

            UI.MenuButton1.onClick.Invoke();
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Game.gameActive);
            Run(0.5f);
            Assert.False(UI.MenuUI.gameObject.activeSelf);
            Assert.Equal(500f, UI.MenuUI.anchoredPosition.x);
        }

        [Fact]
        public void SoundOffIsSavedAndKeptAtTheNextStart()
        {
            Open();
            UI.OnUIButtonPress("ToggleSound");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, PlayerPrefs.GetFloat("GlobalVolume", 1));

            // Opening again without deleting prefs acts like a restart; Open resets the volume to
            // 1, so the 0 below comes from the saved pref.
            Host.Open(() => Scene.Build(CraneMode.Swing));
            Run(0.1f);
            Assert.Equal("Score 0 | Cash 0 | Sound off | Info: tap to drop", Screen);
            Assert.False(UI.SoundOnIcon.gameObject.activeSelf);
            Assert.Equal(0f, AudioListener.volume);
            UI.OnUIButtonPress("ToggleSound");
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void GetCashPausesUnderItsMenuThenCancelsOrAddsTheSavedReward()
        {
            Open(100);
            UI.OnUIButtonPress("GetCash");
            Run(0.5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Score 0 | Cash 100 | Sound on | Info: tap to drop\nMenu: Get more cash. | 1 WATCH VIDEO | 2 CANCEL", Screen);
            UI.MenuButton2.onClick.Invoke();
            Assert.Equal(1f, Time.timeScale);

            UI.OnUIButtonPress("GetCash");
            Run(0.5f);
            UI.MenuButton1.onClick.Invoke();
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Game.gameActive);
            // The saved cash of 100 plus AdCashRreward 500 gives 600.
            Assert.Equal(600f, PlayerPrefs.GetFloat("Cash"));
            Run(0.5f);
            Assert.Equal("Score 0 | Cash 600 | Sound on | Info: tap to drop", Screen);
        }

        [Fact]
        public void HudPressesClickAnUnknownOneOnlyWarnsAndAllAreIgnoredUnderTheResultMenu()
        {
            Open();
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            UI.OnUIButtonPress("Dance");
            Run(0.5f);
            // An unknown event still plays the click first, and only then logs the warning.
            Assert.Equal("Sound: UIClick\nWarning: Unknown UI Event\n", log.ToString().Replace("\r", ""));
            Assert.Equal("Score 0 | Cash 0 | Sound on | Info: tap to drop", Screen);

            Drop(true);
            Drop(false);
            Run(1.5f);
            log.GetStringBuilder().Clear();
            UI.OnUIButtonPress("Pause");
            // Under the result menu, Pause plays no click and leaves timeScale unchanged.
            Assert.Equal("", log.ToString());
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
