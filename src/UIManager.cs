/*
 * Drives the score and cash HUD, the sound toggle, and a single menu panel that slides in and out
 * and is reused for pause, cash and result screens. Awake stores where the panel rests and a
 * hidden spot 500 units to the right, and works out how much to shrink the panel for each hidden
 * button. Button events pass through OnUIButtonPress to pause, sound and cash actions, and each of
 * these refills the same three buttons through DisplayMenuUI. ShowMenuUI then animates the panel
 * on unscaled time, so it still moves while Time.timeScale is zero. Cash and volume are saved in
 * PlayerPrefs, and pause state is shared with GameManager through gameActive and Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace VALRINIA.BlockTower
{

    public class UIManager : MonoBehaviour
    {
        [Header("Points")]
        public RectTransform InfoUI;
        [Header("Points")]
        public Text CashText;
        public Text ScoreText;
        [Header("Sound")]
        public Image SoundOnIcon;
        public Image SoundOffIcon;

        [Header("Menu Option")]
        public RectTransform MenuUI;
        public Text MenuText;
        public Button MenuButton1;
        public Button MenuButton2;
        public Button MenuButton3;
        public Text MenuButton1Text;
        public Text MenuButton2Text;
        public Text MenuButton3Text;

        bool pauseEnabled;
        bool soundEnabled = true;
        bool menuTransitioning;
        float currentTransitionTime;
        float ButtonHeight;
        Vector2 MenuHeight;
        Vector2 MenuPosition;
        Vector2 MenuPositionOffset;

        GameManager gameManager;
        AudioManager audioManager;

        /// <summary>
        /// Set in Awake, so other components can reach it from their Start; if several exist, the
        /// last one to wake is kept.
        /// </summary>
        public static UIManager instance;

        void Awake()
        {
            instance = this;
            // The step taken off the panel for each hidden button is button 2's height minus 4,
            // times 1.5: a 44-unit button gives 40, then 60.
            ButtonHeight = (MenuButton2.GetComponent<RectTransform>().sizeDelta.y - 4f);
            ButtonHeight = ButtonHeight + (ButtonHeight / 2);
            // DisplayMenuUI resets the panel to this size before shrinking it, so shrinks from
            // earlier menus never build up.
            MenuHeight = MenuUI.sizeDelta;
            MenuPosition = MenuUI.anchoredPosition;
            MenuPositionOffset = MenuUI.anchoredPosition;
            // The panel waits hidden at this position, 500 units right of where it rests, and
            // slides between the two spots.
            MenuPositionOffset.x = MenuPositionOffset.x + 500;
            MenuUI.anchoredPosition = MenuPositionOffset;
            MenuUI.gameObject.SetActive(false);
        }

        void Start()
        {
            gameManager = GameManager.instance;
            audioManager = AudioManager.instance;

            StartCoroutine(AnimateInfo());

            ScoreText.text = "0";

            // ToggleSound saves only 1 or 0, and any stored value other than exactly 1 counts as
            // muted; with no saved value the default of 1 means sound is on.
            if (PlayerPrefs.GetFloat("GlobalVolume", 1) == 1)
            {
                soundEnabled = true;
                SoundOnIcon.gameObject.SetActive(true);
                SoundOffIcon.gameObject.SetActive(false);
                AudioListener.volume = 1;
            }
            else
            {
                soundEnabled = false;
                SoundOnIcon.gameObject.SetActive(false);
                SoundOffIcon.gameObject.SetActive(true);
                AudioListener.volume = 0;
            }
            
        }
        IEnumerator AnimateInfo()
        {
            InfoUI.gameObject.SetActive(true);
            float currentTime = 0f;
            Vector2 startPositon = InfoUI.anchoredPosition;
            Vector2 endPositon = InfoUI.anchoredPosition;
            endPositon.y = endPositon.y - 5f;
            
            // Bobs the hint down 5 units for as long as the crane has not made its first drop:
            // currentTime runs from 0 to just past 1, then resets, so the hint slides down once a
            // second and snaps back up.
            while (BlockCrane.instance.firstDeploy)
            {
                if (currentTime > 1f)
                {
                    currentTime = 0f;
                }
                currentTime = currentTime + Time.deltaTime;
                InfoUI.anchoredPosition = Vector2.Lerp(startPositon, endPositon, currentTime);
                yield return null;
            }
            InfoUI.gameObject.SetActive(false);
            
        }
        public void SetCash(string value)
        {
            CashText.text = value;
        }
        public void SetScore(string value)
        {
            ScoreText.text = value;
        }

        public void OnUIButtonPress(string uiEvent)
        {
            // Presses are ignored while a menu is open and the game is inactive, as on the pause
            // or result screen. This stops the pause button from toggling again, while the menu's
            // own buttons still work because they call their listeners directly.
            if (MenuUI.gameObject.activeSelf && !gameManager.gameActive)
            {
                return;
            }

            audioManager.Play2DSoundFX(audioManager.UIClick);

            switch (uiEvent)
            {
                case "Pause":
                    TogglePause();
                    break;
                case "ToggleSound":
                    ToggleSound();
                    break;
                case "GetCash":
					ShowCashMenu();
					break;
                default:
                    Debug.LogWarning("Unknown UI Event");
                    break;
            }
        }

        void ShowCashMenu()
        {
            // Pausing first stops time and marks the game inactive. The pause menu content it sets
            // is overwritten at once by the cash menu, and Cancel unpauses.
            TogglePause();
            DisplayMenuUI(true, "Get more cash.", "Watch Video", () =>
            {
                AddCash();
            }, true, "Cancel", () =>
            {
                TogglePause();
            }, true);
        }
        void AddCash()
        {
            // The game unpauses before the ad, so the menu slides out and time resumes. The reward
            // is added only when ShowAd reports success, and it is then shown and saved under
            // "Cash".
            TogglePause();
            if (ShowAd())
            {
                gameManager.currentCash = gameManager.currentCash + gameManager.AdCashRreward;
            SetCash(string.Format("{0:0}", gameManager.currentCash));
                PlayerPrefs.SetFloat("Cash", gameManager.currentCash);
            }
        }
        /// <summary>
        /// Each call flips the state, so calls must come in pairs: ShowCashMenu pauses, and either
        /// AddCash or Cancel undoes it. Resume in the pause menu calls back here to unpause.
        /// </summary>
        void TogglePause()
        {
            pauseEnabled = !pauseEnabled;
            if (pauseEnabled)
            {
                Time.timeScale = 0;
                gameManager.gameActive = false;
                DisplayMenuUI(true, "Paused", "Resume", () =>
                {
                    TogglePause();
                }, true);
            }
            else
            {
                Time.timeScale = 1;
                gameManager.gameActive = true;
                DisplayMenuUI(false);
            }
        }
        void ToggleSound()
        {
            soundEnabled = !soundEnabled;
            if (soundEnabled)
            {
                SoundOnIcon.gameObject.SetActive(true);
                SoundOffIcon.gameObject.SetActive(false);
                AudioListener.volume = 1;
            }
            else
            {
                SoundOnIcon.gameObject.SetActive(false);
                SoundOffIcon.gameObject.SetActive(true);
                AudioListener.volume = 0;
            }
            // Saves 1 or 0, which Start reads back on the next launch.
            PlayerPrefs.SetFloat("GlobalVolume", AudioListener.volume);
        }
        /// <summary>
        /// Chooses which continue options to offer after a loss. Paying to continue needs
        /// currentCash of at least RetryCashRequired, and Reset is always offered.
        /// </summary>
        public IEnumerator ShowResultScreen(string message)
        {
            bool enableAdContinue = true;
            bool enableCashContinue = (gameManager.currentCash >= gameManager.RetryCashRequired);

            int minBlocks = gameManager.VisibleBlocksOnScreen;
            Block lowestBlock = null;
            if (BlockCrane.instance.lowestBlock != null)
            {
                lowestBlock = BlockCrane.instance.lowestBlock.GetComponent<Block>();
            }

            // When the ground is hidden, the code follows nextBlock links from the lowest block
            // for VisibleBlocksOnScreen + 1 steps, since i runs from minBlocks down to 0. For
            // example, 3 needs 4 active blocks in the chain. If the chain ends sooner, or reaches
            // an inactive block, both continue options are turned off.
            if ((lowestBlock != null) && (!gameManager.Ground.gameObject.activeSelf))
            {
                for (int i = minBlocks; i >= 0; i--)
                {
                    if ((lowestBlock.nextBlock != null) && (lowestBlock.nextBlock.gameObject.activeSelf))
                        lowestBlock = lowestBlock.nextBlock.GetComponent<Block>();
                    else
                    {
                        enableAdContinue = false;
                        enableCashContinue = false;
                        break;
                    }
                }
            }

            // Waits one second of scaled game time before showing the menu.
            yield return new WaitForSeconds(1);
            DisplayMenuUI(true, message, "Watch Video", () =>
            {
                ContinueGame(true);
            }, enableAdContinue, "1000 $", () =>
            {
                ContinueGame(false);
            }, enableCashContinue, "Reset", () =>
            {
                gameManager.ResetGame();
            });
        }
        /// <summary>
        /// The ad path resumes only if ShowAd returns true. The cash path checks the balance again,
        /// then takes off RetryCashRequired, updates the HUD and saves. Neither path changes
        /// Time.timeScale or pauseEnabled.
        /// </summary>
        void ContinueGame(bool showAd)
        {
            if (showAd)
            {
                if (ShowAd())
                {
                    gameManager.gameActive = true;
                    DisplayMenuUI(false);
                }
            }
            else
            {
                if (gameManager.currentCash >= gameManager.RetryCashRequired)
                {
                    gameManager.gameActive = true;
                    DisplayMenuUI(false);
                    gameManager.currentCash = gameManager.currentCash - gameManager.RetryCashRequired;
                    SetCash(string.Format("{0:0}", gameManager.currentCash));
                    PlayerPrefs.SetFloat("Cash", gameManager.currentCash);
                }
            }
        }
        /// <summary>
        /// Button 1 is always shown, and with no callback it becomes a Close button that hides the
        /// menu. Buttons 2 and 3 are hidden when their callback is null, and each hidden one
        /// shrinks the panel by ButtonHeight. For example, the pause menu passes only call1, so its
        /// height is MenuHeight.y minus 2 × ButtonHeight. An empty message keeps the previous text.
        /// </summary>
        void DisplayMenuUI(bool show, string message = "", string actionName1 = "", UnityAction call1 = null, bool enabled1 = true, string actionName2 = "", UnityAction call2 = null, bool enabled2 = true, string actionName3 = "", UnityAction call3 = null, bool enabled3 = true)
        {
            if (show)
            {
                if (message != string.Empty)
                {
                    MenuText.text = message;
                }
                MenuUI.sizeDelta = MenuHeight;

                //Button 1
                MenuButton1Text.text = actionName1.ToUpper();
                MenuButton1.gameObject.SetActive(true);
                MenuButton1.interactable = enabled1;
                // Clears the listeners added by the previous menu, so an old action cannot fire
                // along with the new one.
                MenuButton1.onClick.RemoveAllListeners();
                if (call1 != null)
                {
                    MenuButton1.onClick.AddListener(call1);
                }
                else
                {
                    MenuButton1Text.text = "Close".ToUpper();
                    MenuButton1.onClick.AddListener(() =>
                    {
                        DisplayMenuUI(false);
                    });
                }


                //Button 2
                MenuButton2Text.text = actionName2.ToUpper();
                MenuButton2.gameObject.SetActive(call2 != null);
                MenuButton2.interactable = enabled2;
                MenuButton2.onClick.RemoveAllListeners();

                if (call2 != null)
                {
                    MenuButton2.onClick.AddListener(call2);
                }
                else
                {
                    MenuUI.sizeDelta = new Vector2(MenuUI.sizeDelta.x, MenuUI.sizeDelta.y - ButtonHeight);
                }

                //Button 3
                MenuButton3Text.text = actionName3.ToUpper();
                MenuButton3.gameObject.SetActive(call3 != null);
                MenuButton3.interactable = enabled3;
                MenuButton3.onClick.RemoveAllListeners();

                if (call3 != null)
                {
                    MenuButton3.onClick.AddListener(call3);
                }
                else
                {
                    MenuUI.sizeDelta = new Vector2(MenuUI.sizeDelta.x, MenuUI.sizeDelta.y - ButtonHeight);
                }
            }
            // Setting the time to 1 makes a running slide fail its loop test on its next step,
            // snap to its own end position and finish. The new slide starts only after its
            // one-frame wait.
            if (menuTransitioning)
            {
                currentTransitionTime = 1;
            }
            StartCoroutine(ShowMenuUI(show));
        }

        IEnumerator ShowMenuUI(bool show)
        {
            yield return null;

            menuTransitioning = true;
            currentTransitionTime = 0f;

            Vector2 startPosition;
            Vector2 endPosition;

            if (show)
            {
                startPosition = MenuPositionOffset;
                endPosition = MenuPosition;
                MenuUI.gameObject.SetActive(true);
            }
            else
            {
                startPosition = MenuPosition;
                endPosition = MenuPositionOffset;
            }

            while (currentTransitionTime < 1f)
            {
                // Uses unscaled time so the panel still moves while paused. At three times speed,
                // a slide takes about a third of a second.
                currentTransitionTime = currentTransitionTime + Time.unscaledDeltaTime * 3;
                MenuUI.anchoredPosition = Vector2.Lerp(startPosition, endPosition, currentTransitionTime);
                yield return null;
            }
            MenuUI.anchoredPosition = endPosition;

            // The panel is turned off only after the hide slide has finished, so it stays visible
            // while sliding out.
            if (!show)
            {
                MenuUI.gameObject.SetActive(false);
            }
            menuTransitioning = false;
        }

		/// <summary>
		/// Shows an ad when the Advertisements API says one is ready. Callers treat the result as
		/// permission to grant the reward, and this method returns true in every case, even when no
		/// ad is ready.
		/// </summary>
		public bool ShowAd()
		{
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            Debug.LogWarning("Add game monetization logic here");
            return true;
		}
    }
}
