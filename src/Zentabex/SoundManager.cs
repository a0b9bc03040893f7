using UnityEngine;

namespace Zentabex
{
    /* SoundManager class
     * plays sound effects by name through the AudioSource of its object
     * sounds are loaded from Resources as "sound/" + name
     * on / off is kept in the "sfx" pref
     */
    [RequireComponent(typeof(AudioSource))]
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager _instance;

        public static SoundManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SoundManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        private AudioSource audioSource;
        private string sfxStatePrefKey = "sfx";

        private void Awake()
        {
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
                audioSource = GetComponent<AudioSource>();
            }

            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Init()
        {
            Debug.Log("Sound Manager Init");
        }

        public void Play(string name)
        {
            if (GetSFXState())
            {
                audioSource.PlayOneShot(Resources.Load<AudioClip>("sound/" + name));
            }
        }

        // stops the sounds still playing, e.g. when a stage is cleared
        public void ResetParam()
        {
            audioSource.Stop();
        }

        public bool GetSFXState()
        {
            return PlayerPrefs.GetInt(sfxStatePrefKey, 1) == 1;
        }

        public void SetSFXState(bool state)
        {
            PlayerPrefs.SetInt(sfxStatePrefKey, state ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
