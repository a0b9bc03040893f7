/*
 * Keeps one music player alive across scene loads, plays clips through its AudioSource and saves
 * the on/off choice in PlayerPrefs. The first instance to Awake keeps itself and destroys any
 * later duplicate, and Instance searches the scene if it is read before any Awake. SetTrack only
 * assigns the clip, so Play must follow it. Play checks the saved state first, while SetMusicState
 * saves the new state and starts or stops the current clip at once.
 */
using UnityEngine;

namespace Zentabex
{
    /* MusicManager class
     * plays one track at a time through the AudioSource of its object
     * tracks are loaded from Resources as "music/track" + number : 0 main menu, then one per act
     * on / off is kept in the "music" pref
     */
    [RequireComponent(typeof(AudioSource))]
    public class MusicManager : MonoBehaviour
    {
        private static MusicManager _instance;

        public static MusicManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MusicManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        private AudioSource audioSource;
        private string musicStatePrefKey = "music";

        private void Awake()
        {
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
                // Only the surviving instance gets its AudioSource; a duplicate is destroyed
                // before this point.
                audioSource = GetComponent<AudioSource>();
            }

            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Init()
        {
            Debug.Log("Music Manager Init");
        }

        public void SetTrack(int trackNumber)
        {
            // For example, 2 loads music/track2; a missing clip leaves clip null.
            audioSource.clip = Resources.Load<AudioClip>("music/track" + trackNumber);
        }

        public void Play()
        {
            if (GetMusicState())
            {
                audioSource.Play();
            }
        }

        public bool GetMusicState()
        {
            // A missing key counts as on, so music plays on first launch.
            return PlayerPrefs.GetInt(musicStatePrefKey, 1) == 1;
        }

        public void SetMusicState(bool state)
        {
            PlayerPrefs.SetInt(musicStatePrefKey, state ? 1 : 0);
            PlayerPrefs.Save();

            if (state)
            {
                audioSource.Play();
            }
            else
            {
                audioSource.Stop();
            }
        }
    }
}
