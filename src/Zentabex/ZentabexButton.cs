/*
 * In Awake, adds a click listener to the Button on this object that plays clickSound, "pop" by
 * default. The sound name is read on each click, so later changes take effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class ZentabexButton : MonoBehaviour
    {
        private Button _button;
        public string clickSound = "pop";
        private void Awake()
        {
            _button = this.GetComponent<Button>();
            _button.onClick.AddListener(() =>
            {
                SoundManager.Instance.Play(clickSound);
            });
        }
    }
}
