/*
 * Turns standard input into play. The first pass uses the command "wait", so the opening screen is
 * printed after 90 frames before any input is read. Each later line is trimmed and applied before
 * the next 90 frames. End of input makes ReadLine return null, which ends the loop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// The start: builds the scene with the crane mode of the first argument, then reads one
    /// command a line, runs 1.5 s of frames after each and prints the screen.
    /// </summary>
    public static class Program
    {
        static void Main(string[] args)
        {
            // Parsing ignores case, so "slide" works; a name that is not in CraneMode makes
            // Enum.Parse throw before anything is built.
            CraneMode craneMode = args.Length > 0 ? Enum.Parse<CraneMode>(args[0], true) : CraneMode.Swing;
            // Host keeps this builder and calls it again on every scene reload, so a reset gets
            // the same crane mode.
            Host.Open(() => Scene.Build(craneMode));
            string command = "wait";
            do
            {
                // Read again on each pass because a reset builds a new UIManager object.
                UIManager ui = UIManager.instance;
                switch (command)
                {
                    case "tap":
                        // The tap is only queued; the first of the 90 frames below sees it, and
                        // that frame clears it.
                        Host.Tap();
                        break;
                    case "wait":
                        break;
                    case "1":
                    case "2":
                    case "3":
                        // The digit maps to an index: "1" gives 0 and "3" gives 2.
                        Button button = Buttons(ui)[command[0] - '1'];
                        // A hidden menu, a hidden button or a disabled button makes the press do
                        // nothing, as for a player.
                        if (ui.MenuUI.gameObject.activeSelf && button.gameObject.activeSelf && button.interactable)
                        {
                            button.onClick.Invoke();
                        }
                        break;
                    default:
                        // Any other text, such as "Pause" or "ToggleSound", goes to UIManager as
                        // it was typed.
                        ui.OnUIButtonPress(command);
                        break;
                }
                // 90 frames of 1/60 s make 1.5 s, which is long enough for the result menu that
                // follows a miss to appear.
                for (int i = 0; i < 90; i++)
                {
                    Host.Frame(1f / 60);
                }
                Console.WriteLine(Screen(UIManager.instance));
            }
            while ((command = Console.ReadLine()?.Trim()) != null);
        }

        static Button[] Buttons(UIManager ui)
        {
            return new[] { ui.MenuButton1, ui.MenuButton2, ui.MenuButton3 };
        }

        /// <summary>The screen: the HUD, and while the menu panel is active its text and shown buttons.</summary>
        public static string Screen(UIManager ui)
        {
            // For example: "Score 3 | Cash 0 | Sound on". The Info part shows only while the info
            // panel is active.
            string screen = "Score " + ui.ScoreText.text + " | Cash " + ui.CashText.text + " | Sound " + (ui.SoundOnIcon.gameObject.activeSelf ? "on" : "off") + (ui.InfoUI.gameObject.activeSelf ? " | Info: tap to drop" : "");
            if (ui.MenuUI.gameObject.activeSelf)
            {
                Text[] texts = { ui.MenuButton1Text, ui.MenuButton2Text, ui.MenuButton3Text };
                screen = screen + "\nMenu: " + ui.MenuText.text;
                for (int i = 0; i < 3; i++)
                {
                    Button button = Buttons(ui)[i];
                    if (button.gameObject.activeSelf)
                    {
                        // For example " | 2 1000 $ (disabled)"; a hidden button adds nothing, but
                        // the others keep their numbers.
                        screen = screen + " | " + (i + 1) + " " + texts[i].text + (button.interactable ? "" : " (disabled)");
                    }
                }
            }
            return screen;
        }
    }
}
