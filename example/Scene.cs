/*
 * Runs inside Host.Load, so every reload builds all objects afresh. Awake and Start of the added
 * scripts run on the next Host.Frame, after every field set here. Each component sits on its own
 * GameObject, with no parent or child links.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// Does the host's part for the one scene: makes its objects and sets the fields the scene
    /// sets, as Unity would on loading it.
    /// </summary>
    public static class Scene
    {
        public static void Build(CraneMode craneMode)
        {
            UIManager ui = Make<UIManager>("Canvas");
            ui.InfoUI = Make<RectTransform>("Info");
            ui.CashText = Make<Text>("Cash");
            ui.ScoreText = Make<Text>("Score");
            ui.SoundOnIcon = Make<Image>("SoundOn");
            ui.SoundOffIcon = Make<Image>("SoundOff");
            ui.MenuUI = Make<RectTransform>("Menu");
            // Starting height 250; with only one menu button shown, the tests expect 130, which is
            // 250 − 2·60.
            ui.MenuUI.sizeDelta = new Vector2(300, 250);
            ui.MenuText = Make<Text>("MenuText");
            ui.MenuButton1 = MakeButton("MenuButton1", out ui.MenuButton1Text);
            ui.MenuButton2 = MakeButton("MenuButton2", out ui.MenuButton2Text);
            ui.MenuButton3 = MakeButton("MenuButton3", out ui.MenuButton3Text);

            GameManager gameManager = Make<GameManager>("GameManager");
            // A bare object; BlockCrane deactivates it once the stack grows past
            // VisibleBlocksOnScreen.
            gameManager.Ground = new GameObject("Ground").transform;

            GameObject audio = new GameObject("AudioManager");
            audio.AddComponent<AudioSource>();
            // The clip is named so that the AudioSource here logs "Sound: UIClick" when it is
            // played.
            audio.AddComponent<AudioManager>().UIClick = new AudioClip { name = "UIClick" };

            Make<BlockCrane>("Crane").CraneMode = craneMode;
        }

        static T Make<T>(string name) where T : Component, new()
        {
            return new GameObject(name).AddComponent<T>();
        }

        static Button MakeButton(string name, out Text text)
        {
            Button button = Make<Button>(name);
            // The button gets a second transform component, a RectTransform sized 200×44,
            // alongside its plain Transform.
            button.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 44);
            // The label is a separate object named after the button plus "Text", for example
            // "MenuButton1Text".
            text = Make<Text>(name + "Text");
            return button;
        }
    }
}
