using UnityEngine;
using UnityEngine.SceneManagement;

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// Holds the round's state and the player's cash; other scripts reach it through the static
    /// instance set in Awake.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public Transform Ground;
        public float AdCashRreward = 500;
        public float RetryCashRequired = 1000;
        public int VisibleBlocksOnScreen = 5;

        public bool gameActive = true;
        public float currentCash;

        public static GameManager instance;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            currentCash = PlayerPrefs.GetFloat("Cash", 0);
            UIManager.instance.SetCash(string.Format("{0:0}", currentCash));
        }

        public void ResetGame()
        {
            SceneManager.LoadScene(0);
        }
    }
}
