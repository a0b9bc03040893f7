/*
 * Makes a settings button that switches the game language. A click saves languageType as the
 * preference, applies it, refreshes the logo through mam.mum and then runs its settings back
 * action; borderImage marks the selected button, and an object tagged MainManager must exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class LanguageButton : MonoBehaviour
    {
        //초기화
        private MainManager mam;

        public Button button;
        public LanguageType languageType;
        public Image borderImage;

        private void Awake()
        {
            mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();
            //버튼 온클릭 이벤트 등록
            button.onClick.AddListener(() =>
            {
                LanguageManager.Instance.SetLanguageTypeToPref(languageType);
                LanguageManager.Instance.AdjustLanguageType();
                mam.mum.SetLogo();
                mam.mum.ProcessSettingBackButton();
            });
        }

        //테두리 표시 및 숨기기
        public void SetLanguageButtonBorder(bool value)
        {
            borderImage.enabled = value;
        }
    }
}
