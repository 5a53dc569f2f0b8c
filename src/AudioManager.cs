using UnityEngine;

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// Plays the game's sounds on the AudioSource of its object; other scripts reach it through
    /// the static instance set in Awake.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public AudioClip UIClick;

        AudioSource audioSource;

        public static AudioManager instance;

        void Awake()
        {
            instance = this;
            audioSource = GetComponent<AudioSource>();
        }

        public void Play2DSoundFX(AudioClip clip)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
