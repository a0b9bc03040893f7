/*
 * Fills a UI Text with the translation of key in the current language's font, switching its size
 * for Korean or Japanese when a preferred size is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class LanguageComponent : MonoBehaviour
    {
        public Text target;
        public string key;
        public int defaultSize;
        public int preferredKoreanSize = -1;
        public int preferredJapaneseSize = -1;

        //초기화
        private void Awake()
        {
            // Captured once in Awake, so the size set in the inspector becomes the fallback for
            // every later UpdateText; -1 in either preferred size means keep this default.
            defaultSize = target.fontSize;
        }

        //시작 텍스트 갱신
        private void Start()
        {
            UpdateText();
        }

        //텍스트 갱신
        public void UpdateText()
        {
            target.font = LanguageManager.Instance.GetFont();
            target.text = LanguageManager.Instance.GetTranslate(key);

            if (LanguageManager.Instance.GetLanguageTypeFromPref() == LanguageType.korean && preferredKoreanSize != -1)
            {
                target.fontSize = preferredKoreanSize;
            }
            else if (LanguageManager.Instance.GetLanguageTypeFromPref() == LanguageType.japanese && preferredJapaneseSize != -1)
            {
                target.fontSize = preferredJapaneseSize;
            }
            else
            {
                target.fontSize = defaultSize;
            }
        }
    }
}
