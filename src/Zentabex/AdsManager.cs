/*
 * Keeps one ads component alive across scene loads and wraps the Unity Ads calls. Init has to run
 * before ShowAd: it picks the game id for the current platform and initializes the Advertisement
 * API. After that, ShowAd and IsAdvertisementReady ask that API whether a zone is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

namespace Zentabex
{
    public class AdsManager : MonoBehaviour
    {
        private static AdsManager _instance;

        public static AdsManager Instance
        {
            get
            {
                // Covers access before this component's Awake has run: the scene is searched, and
                // the object found is kept across scene loads.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AdsManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        [SerializeField]
        public string androidGameId;
        public string iOSGameId;
        public string gameId;
        public bool enableTestMode = true;

        private void Awake()
        {
            // The first instance to wake becomes the singleton; any later copy destroys its whole
            // GameObject.
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
            }

            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Init()
        {
            // Only iPhone players get the iOS id; every other platform, the editor included, uses
            // the Android id.
            gameId = Application.platform == RuntimePlatform.IPhonePlayer ? iOSGameId : androidGameId;
            Debug.Log("Advertisement Manager Init");

            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(gameId, enableTestMode);
            }
        }

        public void ShowAd(ShowOptions showOptions, string zone = "rewardedVideo")
        {
            if (string.Equals(zone, string.Empty))
            {
                zone = null;
            }

            // When the zone is not ready the show is skipped: showOptions is never passed on, and
            // the caller gets no sign of the skip.
            if (Advertisement.IsReady(zone))
            {
                Advertisement.Show(zone, showOptions);
            }
        }

        IEnumerator WaitForAd()
        {
            float currentTimeScale = Time.timeScale;
            Time.timeScale = 0f;

            yield return null;

            while (Advertisement.isShowing)
            {
                yield return null;
            }

            Time.timeScale = currentTimeScale;
        }

        public bool IsAdvertisementReady(string zone)
        {
            Debug.Log("AdsManager.IsAdvertisementReady(" + zone + ")");
            return Advertisement.IsReady(zone);
        }
    }
}
