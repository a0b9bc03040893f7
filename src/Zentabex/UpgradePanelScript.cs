using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    /// <summary>
    /// Lists the weapons and tools that can be raised above level 1. Raising one costs its price
    /// per level; a button stays off at maxLevel or while the balance is short of the price, so the
    /// lists are rebuilt whenever the balance changes.
    /// </summary>
    public class UpgradePanelScript : MonoBehaviour
    {
        MainManager mam;

        public Transform weaponListWrapper;
        public Transform toolListWrapper;
        // a button with a Text child
        public Button itemButtonPrefab;

        #region Initialize state

        void Awake()
        {
            // set controller
            mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();
        }

        #endregion

        #region Recall Functions for State Machine

        public void OpenUpgradePanel()
        {
            // Transition to upgrade state.
            mam.mainSceneState = MainSceneState.upgrade;

            MakeItemLists();

            // animate in
            mam.mum.tapToPlayAnimator.SetTrigger("slideout");
            mam.mum.upgradePanelAnimator.SetTrigger("fadein");
        }

        public void CloseUpgradePanel()
        {
            // Transition to home state.
            mam.mainSceneState = MainSceneState.home;

            // animate out
            mam.mum.tapToPlayAnimator.SetTrigger("slidein");
            mam.mum.upgradePanelAnimator.SetTrigger("fadeout");
        }

        #endregion

        public void MakeItemLists()
        {
            int coin = ScoreManager.Instance.GetCoinBalance();
            MakeItemList(RepositoryManager.Instance.weaponDictionary.Values, weaponListWrapper, coin);
            MakeItemList(RepositoryManager.Instance.toolDictionary.Values, toolListWrapper, coin);
        }

        void MakeItemList(IEnumerable<ItemModel> items, Transform container, int coin)
        {
            DestroyChildGameObject(container);

            foreach (ItemModel item in items.Where(a => a.maxLevel > 1).OrderBy(a => a.order))
            {
                Button b = Instantiate(itemButtonPrefab, Vector3.zero, Quaternion.identity);
                b.name = "upgrade_" + item.itemId;
                b.transform.SetParent(container);
                b.transform.localPosition = Vector2.zero;
                b.transform.localScale = Vector2.one;

                // e.g. "Dagger - Level 1 of 3 - 10"
                int level = RepositoryManager.Instance.GetPlayerItemLevel(item.itemId);
                b.GetComponentInChildren<Text>(true).text = string.Format("{0} - Level {1} of {2} - {3}", LanguageManager.Instance.GetTranslate(item.itemId), level, item.maxLevel, item.price);
                b.interactable = level < item.maxLevel && coin >= item.price;

                b.onClick.AddListener(() =>
                {
                    UpgradeItem(item);
                });
            }
        }

        void UpgradeItem(ItemModel item)
        {
            ScoreManager.Instance.RemoveCoinFromBalance(item.price);
            RepositoryManager.Instance.SetPlayerItemLevel(item.itemId, RepositoryManager.Instance.GetPlayerItemLevel(item.itemId) + 1);
            SoundManager.Instance.Play("coin_use");

            // the menu shows the new balance and the new levels of the start gear
            mam.mum.UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
            CharacterModel characterModel = RepositoryManager.Instance.GetCharacterData(GameManager.Instance.selectedCharacterId);
            mam.mum.UpdateStartItem(characterModel.startWeaponId, characterModel.startToolId, GameManager.Instance.startPotionQuantity, GameManager.Instance.startBombQuantity);
            mam.mum.SetStartItemBright();
            mam.mum.UpdateStartEquipment(GameManager.Instance.selectedCharacterId);

            MakeItemLists();
        }

        public void DestroyChildGameObject(Transform parent)
        {
            List<GameObject> destroyList = new List<GameObject>();
            foreach (Transform child in parent)
            {
                destroyList.Add(child.gameObject);
            }
            destroyList.ForEach(child => Destroy(child));
        }
    }
}
