/*
 * Drives the character-selection panel. Opening sets the main scene state, rebuilds one slot per
 * character and plays the show animations; closing returns to home and reverses them. Picking a
 * slot records its id, highlights only that slot, and fills the stat texts, equip slots and a
 * spawned preview model. Committing copies the recorded id into GameManager, refreshes the start
 * equipment and closes the panel. An ad callback can also grant start potions and bombs before
 * committing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

namespace Zentabex
{
    public class CharacterPanelScript : MonoBehaviour
    {
        MainManager mam;

        public List<CharacterSlotScript> characterSlotList = new List<CharacterSlotScript>();

        public Transform characterContainer;
        public Transform characterSlotPrefab;        
        public Button closeCharacterPanelButton;

        public Animator animator;

        public Transform characterWrapper;

        public CharacterEquipSlot[] characterEquipSlot;

        /// <summary>
        /// Set true only by the ad callback and never reset in this class.
        /// </summary>
        bool isVideoPlayed = false;

        public GameObject videoIcon;
        public Button selectCharacterButton;

        /// <summary>
        /// Written by SelectCharacterSlot but copied into GameManager only in AfterWhatchVideo, so
        /// browsing slots alone leaves the game's selected character unchanged. It stays null until
        /// a slot is selected.
        /// </summary>
        string lastSelectedCharacterId;
        
        #region GUI

        [Header("Info")]
        public Text characterNameText;
        public Text characterHpText, characterAttackText, characterEfficiencyText, characterDefenseText;
        public Text characterDescText;

        #endregion

        #region Initialize state

        /// <summary>
        /// Resolved in Awake so mam is assigned before Start wires the buttons. If no object
        /// carries the tag, the chained GetComponent call fails here.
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
            closeCharacterPanelButton.onClick.AddListener(() => {
                CloseCharacterPanel();
            });

            selectCharacterButton.onClick.AddListener(() => {
                OnCharacterSelectButtonClick();
            });            
        }

        void OnCharacterSelectButtonClick()
        {
            if(isVideoPlayed)
            {
                AfterWhatchVideo();
            }
            else
            {
                AfterWhatchVideo();
            }
        }

        /// <summary>
        /// The ad outcome is handled by WatchVideoAndUseSpecialCharacterCallback.
        /// </summary>
        void WatchVideoAndUseCharacter()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = WatchVideoAndUseSpecialCharacterCallback;
            AdsManager.Instance.ShowAd(options, "startWithSpecialCharacter");
        }

        void WatchVideoAndUseSpecialCharacterCallback(ShowResult result) 
        {
            // Finished and Failed both grant three start potions and three bombs, play the success
            // sound and commit the selection. Skipped changes nothing and leaves the panel open.
            switch (result) 
            {
                case ShowResult.Finished:
                    isVideoPlayed = true;
                    GameManager.Instance.startPotionQuantity = 3;
                    GameManager.Instance.startBombQuantity = 3;
                    SoundManager.Instance.Play("success");
                    AfterWhatchVideo();
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    isVideoPlayed = true;
                    GameManager.Instance.startPotionQuantity = 3;
                    GameManager.Instance.startBombQuantity = 3;
                    SoundManager.Instance.Play("success");
                    AfterWhatchVideo();
                    break;
            }
        }

        /// <summary>
        /// selectedCharacterId must be written before UpdateStartEquipment receives it. With no
        /// slot ever selected, null is written.
        /// </summary>
        void AfterWhatchVideo()
        {
            GameManager.Instance.selectedCharacterId = lastSelectedCharacterId;
            mam.mum.UpdateStartEquipment(GameManager.Instance.selectedCharacterId);
            CloseCharacterPanel();
        }

        #endregion
        
        #region Recall Functions for State Machine

        /// <summary>
        /// The list is rebuilt on every open, so it reflects the current repository and GameManager
        /// selection.
        /// </summary>
        public void OpenCharacterPanel()
        {
            // Transition to character state.
            mam.mainSceneState = MainSceneState.character;

            // refresh character list
            MakeCharacterList(RepositoryManager.Instance.characterList, characterContainer);

            // animate in
            mam.mum.tapToPlayAnimator.SetTrigger("slideout");
            animator.SetTrigger("fadein");
        }

        public void CloseCharacterPanel()
        {
            // Transition to home state.
            mam.mainSceneState = MainSceneState.home;

            // animate out
            mam.mum.tapToPlayAnimator.SetTrigger("slidein");
            animator.SetTrigger("fadeout");
        }

        #endregion
        
        public void SelectCharacterSlot(CharacterSlotScript characterSlot)
        {
            lastSelectedCharacterId = characterSlot.characterData.characterId;

            // Reset
            for(int i = 0 ; i < characterSlotList.Count ; i++)
            {
                characterSlotList[i].SetSlotFocus(false);
            }

            // set focused slot
            characterSlot.SetSlotFocus(true);

            // Update CharacterInfo
            UpdateCharacterInfo(characterSlot.characterData);
            UpdateCharacterEquipInfo(characterSlot.characterData);
            UpdateSelectButton(characterSlot.characterData);
        }        

        /// <summary>
        /// Slots come out in ascending order value: orders 2, 0, 1 give slots for 0, 1, 2. OrderBy
        /// is stable, so ties keep list order. The slot matching GameManager.selectedCharacterId is
        /// selected, which fills the info panel; if none matches, the info texts keep their
        /// previous content.
        /// </summary>
        public void MakeCharacterList(List<CharacterModel> characterList, Transform container)
        {
            characterSlotList.Clear();
            // First, destroy all child
            DestroyChildGameObject(container);
            CharacterModel[] sortedCharacters = characterList.OrderBy(a => a.order).ToArray();
            // And make character list
            for (int i = 0 ; i < sortedCharacters.Length ; i++)
            {
                // Instantiate slot
                Transform t = Instantiate(characterSlotPrefab, Vector3.zero, Quaternion.identity);
                // SetParent keeps the world transform by default, so local position and scale are
                // reset afterwards to place the slot at the container's origin.
                t.SetParent(container);
                t.localPosition = Vector2.zero;
                t.localScale = Vector2.one;

                // Setup
                CharacterSlotScript slot = t.GetComponent<CharacterSlotScript>();
                slot.Init(this, sortedCharacters[i]);
                characterSlotList.Add(slot);

                if(sortedCharacters[i].characterId.Equals(GameManager.Instance.selectedCharacterId))
                {
                    slot.SetSlotFocus(true);
                    SelectCharacterSlot(slot);
                }
            }
        }

        /// <summary>
        /// The array needs at least five entries, in the order weapon, tool, armor, shield, helmet.
        /// An empty id shows that slot's mask.
        /// </summary>
        void UpdateCharacterEquipInfo(CharacterModel characterData)
        {
            characterEquipSlot[0].Init(characterData.startWeaponId);    // weapon
            characterEquipSlot[1].Init(characterData.startToolId);      // tool
            characterEquipSlot[2].Init(characterData.startArmorId);     // armor
            characterEquipSlot[3].Init(characterData.startShieldId);     // shield
            characterEquipSlot[4].Init(characterData.startHelmetId);     // helmet
        }

        void UpdateCharacterInfo(CharacterModel characterData)
        {
            characterNameText.text = characterData.characterName;
            characterHpText.text = characterData.hp.ToString();
            characterAttackText.text = characterData.attack.ToString();
            characterEfficiencyText.text = characterData.efficiency.ToString();
            characterDefenseText.text = characterData.defense.ToString();
            characterDescText.text = characterData.characterDesc;

            SpawnCharacter(characterData.characterId);
        }

        void UpdateSelectButton(CharacterModel characterData)
        {
            if(isVideoPlayed)
            {
                videoIcon.SetActive(false);
            }
            else
            {
                videoIcon.SetActive(false);
            }
        }

        /// <summary>
        /// The preview replaces the previous one. Its Player component is disabled after
        /// Instantiate, so Awake has already run but Update no longer does.
        /// </summary>
        void SpawnCharacter(string characterId)
        {
            DestroyChildGameObject(characterWrapper);
            GameObject character = RepositoryManager.Instance.fieldCharacterDictionary[characterId];
            GameObject go = Instantiate(character, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(characterWrapper);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            
            go.GetComponent<Player>().enabled = false;
            SetDefaultHelmetToPlayer(go.GetComponent<Player>());
        }

        /// <summary>
        /// Places one copy of defaultHelmet under each entry in heads, at that head's position and
        /// rotation. Nothing happens when defaultHelmet is null.
        /// </summary>
        public void SetDefaultHelmetToPlayer(Player player)
        {
            // 기본모자 착용
            Transform helmet = player.defaultHelmet;
            if(helmet != null)
            {
                for(int i = 0 ; i < player.heads.Length ; i++)
                {
                    Transform t = Instantiate(helmet, player.heads[i].position, player.heads[i].rotation);
                    t.SetParent(player.heads[i]);
                    t.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so old children still exist under parent
        /// for the rest of this frame, alongside anything instantiated after this call.
        /// </summary>
        public void DestroyChildGameObject(Transform parent)
        {
            // First, destroy all child
            List<GameObject> gameObjectList = new List<GameObject>();
            foreach(Transform child in parent) 
            {
                gameObjectList.Add(child.gameObject);
            }
            gameObjectList.ForEach(child => Destroy(child));
        }
    }
}
