/*
 * A promotional panel. Opening switches the main scene to its own state, slides the tap-to-play
 * element out and fades the panel in. Closing returns to the home state and reverses both
 * animations. Start wires the close button and a second button that opens a store listing through
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class ZentabexRebirthPanelScript : MonoBehaviour
    {
        MainManager mam;
        
        public Button closeZentabexRebirthPanelButton;

        public Animator animator;

        public Button zentabexRebirthButton;

        #region Initialize state

        /// <summary>
        /// Found by tag in Awake so mam is assigned before Start wires the buttons and before
        /// either panel method touches its state.
        /// </summary>
        void Awake()
        {   
            // set controller
            mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();
        }

        void Start()
        {
            Init();
        }

        void Init()
        {
            closeZentabexRebirthPanelButton.onClick.AddListener(() => {
                CloseZentabexRebirthPanel();
            });

            // The market scheme is handled by the device's app store on Android.
            zentabexRebirthButton.onClick.AddListener(() => {
                Application.OpenURL("market://details?id=com.privanor.doonarebirth");
            });
        }

        #endregion
        
        #region Recall Functions for State Machine

        public void OpenZentabexRebirthPanel()
        {
            // Transition to doonarebirth state.
            mam.mainSceneState = MainSceneState.doonarebirth;

            // animate in
            mam.mum.tapToPlayAnimator.SetTrigger("slideout");
            animator.SetTrigger("fadein");
        }

        public void CloseZentabexRebirthPanel()
        {
            // Transition to home state.
            mam.mainSceneState = MainSceneState.home;

            // animate out
            mam.mum.tapToPlayAnimator.SetTrigger("slidein");
            animator.SetTrigger("fadeout");
        }

        #endregion
    }
}
