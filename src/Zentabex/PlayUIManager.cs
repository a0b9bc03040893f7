/*
 * Drives the in-play screen by reading game state from a PlayManager, found by tag, and its prm
 * member, then pushing that state into hearts, slots, sliders, texts and animator triggers. Awake
 * sizes the canvas and wires each button either to PlayManager calls or to handlers in this class,
 * and Start fades in with the stage's theme colour and runs the opening counter. On death,
 * DeadPanelFall starts a ten-second countdown that ends in GameOver unless a revive by ad or coins
 * goes through PrepareContinueGame and ContinueGameGo. One counter coroutine at a time is tracked
 * in lastCounterCoroutine so that revive and game-over paths can cancel a pending callback. The
 * reward ads share one pattern: set pm.isAdRunning, show the ad, and finish the work in a result
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


namespace Zentabex
{
    public class PlayUIManager : MonoBehaviour
    {
        #region ///** Components **///
        /// <summary>
        /// Backing field for pm, filled on first access.
        /// </summary>
        private PlayManager _pm;
        private PlayManager pm
        {
            // Looks up the object tagged "PlayManager" once and caches its component, so later
            // reads skip the scene search. If no object carries the tag, FindGameObjectWithTag
            // returns null and the GetComponent call throws.
            get
            {
                if (_pm == null)
                {
                    _pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
                }
                return _pm;
            }
        }


        /// <summary>
        /// UI slot i shows data slot i of the matching pm.prm list. UpdateSlotUI walks these lists
        /// by their own Count and indexes the prm lists, so each prm list needs at least as many
        /// entries.
        /// </summary>
        public List<SlotScript> equipSlots;
        public List<SlotScript> materialSlots;
        public List<SlotScript> instantSlots;

        public Button junkItemButton; //inspector
        public Button slotLockButton;
        public Image slotLockButtonImage;
        /// <summary>
        /// SetSlotLockState picks between these two for the lock button image.
        /// </summary>
        public Sprite lockedSprite, unlockedSprite;

        // sub convas 's components. 
        // these variables are in top canvas
        public Slider expSlider;
        public Text levelText;
        public Text expText;
        public Text stageNameText;

        [Header("Padding Wrapper")]
        public RectTransform[] padding_top;
        public RectTransform[] padding_topleft;
        public RectTransform[] padding_topright;
        public RectTransform[] padding_bottom;
        public RectTransform[] padding_bottomleft;
        public RectTransform[] padding_bottomright;
        public RectTransform[] padding_middle;
        public RectTransform padding_craft;
        public RectTransform padding_result;

        [Header("Heart")]
        //health ui
        public RectTransform heartContainer;
        public HeartImageScript heartPrefab;
        /// <summary>
        /// One entry per two points of the player's buffedHp. UpdateHealthUI adds and removes
        /// entries only at the end of the list.
        /// </summary>
        public List<HeartImageScript> hearts = new List<HeartImageScript>();
        public GridLayoutGroup heartGrid;

        [Header("Quest")]
        public Animator questAnimator;
        public Text questDesc;
        public Text questValue;
        public Slider questSlider;

        [Header("Coin")]
        public Animator coinAnimator;
        public Text coinText;

        public Animator coinAnimatorInDeadPanel;
        public Text coinTextInDeadPanel;

        [Header("Score")]
        public Text scoreText;

        [Header("HUD")]
        public Transform hudContainer;
        public HealthHUD healthHUD;
        public MessageHUD messageHUD;
        public CanvasMessageHudScript canvasMessageHUD;

        [Header("InfoPanel")]
        public GameObject infoPanel;
        public Image infoImage;
        public Text infoTitle;
        public Text infoType;
        public Text infoDesc;
        public Text infoQuantity;
        public Transform infoLevelPanel;
        public Text infoLevelText;
        /// <summary>
        /// Seconds that ExpandPanelDeactiveTime adds to the current real time.
        /// </summary>
        public float infoPanelLifeTime = 4f;
        public bool isInfoPanelActive = false;
        private float infoPanelDeactiveTime;
        /// <summary>
        /// Starts at -1 before any slot is picked. The junk button, the lock button and the
        /// parameterless UpdateInfoPanel all act on this index together with lastSelectSlotType.
        /// </summary>
        public int lastSelectSlotIndex = -1;
        public SlotType lastSelectSlotType;
        public Button infoPanelCloseButton;


        [Header("Fader")]
        public Animator faderAnimator;
        public Image faderImage;
        public Animator overlayFaderAnimator;
        public Image overlayFaderImage;

        [Header("Wrapper")]
        public Animator topPanelAnimator;
        public Animator bottomPanelAnimator;

        [Header("Dead")]
        public Animator deadPanelAnimator;
        public Button continueWithAdButton;
        public Button continueWithCoinButton;
        public Button gameOverButton;
        public Button mainButton;
        public Slider timerSlide;
        public Text reviveCostText;
        public Transform reviveHeartContainer;
        public Transform reviveHeartPrefab;

        [Header("Result")]
        public Text resultLabel;
        public Text killScore;
        public Text comboScore;
        public Text coinScore;
        public Text craftingScore;
        public Text shrineScore;
        public Text questScore;
        public Text totalScore;
        public Button doubleCoinButton;

        [Header("Counter")]
        public Image counterGradation;
        public GameObject counterPanel;
        public Animator counterPanelAnimator;
        public Text counterText;
        public Text subCounterText;
        /// <summary>
        /// Handle of the most recent StartCounterCo, kept so the revive and give-up paths can stop
        /// the death countdown before it calls GameOver.
        /// </summary>
        private Coroutine lastCounterCoroutine;

        [Header("Kill")]
        public Animator killComboAnimator;
        public Text killComboText;

        [Header("Pause")]
        public Animator pauseAnimator;
        public Transform pausePanel;
        public Button pauseButton;
        public Button resumeButton;
        public Button giveUpOnPauseButton;
        public Transform skipTutorialPanel;
        public Button skipTutorialButton;

        [Header("Craft")]
        public CraftPanelScript craftPanel;
        public Button craftPanelOpenButton;
        /// <summary>
        /// Set once the blink coroutine has started, so SetCraftButtonBlink never starts a second
        /// one.
        /// </summary>
        public bool isCraftEventOccur;
        public Image craftPanelOpenButtonImage;
        public Color colorA;
        public Color colorB;
        /// <summary>
        /// Checked by CraftButtonBlinkCo on each pass; once true, the blinking stops.
        /// </summary>
        public bool craftPanelButtonClicked = false;
        public bool isCraftPanelOpend;

        [Header("ItemUnlock")]
        public Animator unlockUnimator;
        public Image unlockItemImage;
        public Text unlockMessage;
        public Image[] stars;
        public Sprite filledStar;
        public Sprite emptyStar;

        [Header("EnemyUnlock")]
        public Animator enemyUnlockUnimator;
        public Image enemyImage;
        public Text enemyName;

        [Header("Unlock")]
        //button
        public Button adAndCoinButton;
        public GameObject adAndCoinWrapper;

        [Header("Help")]
        public Animator helpAnimator;

        [Header("CanvasScaler")]
        public CanvasScaler playUiCanvasScaler;
        #endregion

        /// <summary>
        /// Seconds left on the revive slider. DeadPanelFall sets it to 10, and Update lowers it
        /// while isRemainCount is true.
        /// </summary>
        private float remainReviveTime;
        private bool isRemainCount;

        /// <summary>
        /// Sets the canvas scale, hooks every button listener and applies padding. The stage type
        /// is read here so the give-up label can change before the first frame.
        /// </summary>
        private void Awake()
        {
            InitCanvasScaler();

            // Skipping the tutorial stores tutorial status 1 and then sends the stage a "clear"
            // event, so the run ends through the normal clear path.
            skipTutorialButton.onClick.AddListener(delegate {
                GameManager.Instance.SetTutorialStatus(1);
                pm.ProcessStageEvent("clear");
            });

            // Acts on whichever slot the info panel last showed, using the lastSelectSlotType and
            // lastSelectSlotIndex pair.
            junkItemButton.onClick.AddListener(delegate {
                pm.prm.PutDownItemFromSlot(this.lastSelectSlotType, this.lastSelectSlotIndex, false);

            });

            slotLockButton.onClick.AddListener(delegate {
                pm.prm.ToggleSlotLock(this.lastSelectSlotType, this.lastSelectSlotIndex);
            });

            infoPanelCloseButton.onClick.AddListener(delegate {
                SetInfoPanelActive(false);
            });

            // Clearing isRemainCount freezes the revive slider while the ad or coin revive runs.
            continueWithAdButton.onClick.AddListener(delegate {
                isRemainCount = false;
                ContinueGame();
            });

            continueWithCoinButton.onClick.AddListener(delegate {
                isRemainCount = false;
                ContinueGameWithCoin();
            });

            // Stopping the death countdown first keeps its GameOver callback from firing a second
            // time after this explicit call.
            gameOverButton.onClick.AddListener(delegate
            {
                isRemainCount = false;
                StopCoroutine(lastCounterCoroutine);
                GameOver();
            });
            mainButton.onClick.AddListener(delegate {
                pm.EndRun();           
            });

            pauseButton.onClick.AddListener(delegate
            {
                pm.PauseGame();
            });

            resumeButton.onClick.AddListener(delegate
            {
                pm.ResumeGame();
            });

            StageModel stageModel = RepositoryManager.Instance.stageDictionary[GameManager.Instance.currentStageNumber];
            // Tutorial stages relabel the give-up button with the "ui_endrun" key. UpdateText is
            // needed because changing the key alone does not refresh the shown text.
            if (stageModel.stageType == StageType.tutorial)
            {
                giveUpOnPauseButton.GetComponent<LanguageComponent>().key = "ui_endrun";
                giveUpOnPauseButton.GetComponent<LanguageComponent>().UpdateText();
            }
            // The game is saved before the give-up call.
            giveUpOnPauseButton.onClick.AddListener(delegate {
                pm.SaveGame();
                pm.GiveUpGame();
            });

            // Setting the flag ends the blink loop at its next check. Forcing colorA keeps the
            // button from being left on colorB.
            craftPanelOpenButton.onClick.AddListener(delegate {
                craftPanelButtonClicked = true;

                this.craftPanelOpenButtonImage.color = colorA;
                // Toggles the panel according to isCraftPanelOpend.
                if (!isCraftPanelOpend)
                {
                    craftPanel.OpenCraftPanel();
                }
                else
                {
                    craftPanel.CloseCraftPanel();
                }
            });

            doubleCoinButton.onClick.AddListener(delegate {
                DoubleCoin();
            });

            adAndCoinButton.onClick.AddListener(delegate {
                ShowAdAndGiveCoin();
            });


            // Applies the stored safe-area padding choice once the UI is built.
            SetPaddingActive(GameManager.Instance.GetPaddingActive());
        }

        /// <summary>
        /// Only the exact, case-sensitive string "phone" selects 640x1136. Any other value, such as
        /// "tablet" or an empty string, gets 768x1024.
        /// </summary>
        private void InitCanvasScaler() {
            string uiType = GameManager.Instance.GetUITypeFromPref();

            if (uiType.Equals("phone")) {
                playUiCanvasScaler.referenceResolution = new Vector2(640.0f, 1136.0f);
            } else {
                playUiCanvasScaler.referenceResolution = new Vector2(768.0f, 1024.0f);
            }
        }


        // Start is called before the first frame update
        void Start()
        {
            //when stage start
            StageModel stageModel = RepositoryManager.Instance.stageDictionary[GameManager.Instance.currentStageNumber];

            // The theme colour tints both fader images before their triggers fire, so the fade
            // starts in that colour.
            ThemeInfo themeInfo = RepositoryManager.Instance.themeDictionary[stageModel.theme];
            this.SetTriggerFader("fadein", themeInfo.themeColor);
            
            this.SetTriggerOverlayFader("hide", themeInfo.themeColor);

            pm.prm.SetAttackGridActive(true);
            pm.prm.UpdateAttackGrid();

            // The opening counter is not an overlap, so the panel gets its "on" trigger and shows
            // the gradation. Duration 0 skips the countdown, so StageName runs at once. After 3
            // seconds the panel fades out.
            ActivateCounterPanel(false, false, true, Color.white, 0, 3, StageName);

            if (stageModel.stageType == StageType.tutorial)
            {
                skipTutorialPanel.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Fills the counter panel with the stage title. Normal and boss stages show "stage N" with
        /// a difficulty line whose key is "ui_difficulty_" plus the difficulty value. Town and
        /// tutorial stages show their translated name with no subtext. Any other type keeps the
        /// blank text that StartCounterCo set just before.
        /// </summary>
        public void StageName() {

            StageModel stageModel = RepositoryManager.Instance.stageDictionary[GameManager.Instance.currentStageNumber];
            if (stageModel.stageType == StageType.normal || stageModel.stageType == StageType.boss)
            {
                SetCounterPanelTextAs(LanguageManager.Instance.GetTranslate("ui_stage") + " " + stageModel.stageNumber.ToString(), LanguageManager.Instance.GetTranslate("ui_difficulty_" + GameManager.Instance.GetGameDifficulty().ToString()));
            }
            else if (stageModel.stageType == StageType.town)
            {
                SetCounterPanelTextAs(LanguageManager.Instance.GetTranslate(stageModel.name), "");
            }
            else if (stageModel.stageType == StageType.tutorial)
            {
                SetCounterPanelTextAs(LanguageManager.Instance.GetTranslate(stageModel.name), "");
            } 
        }

        // Update is called once per frame
        void Update()
        {
            // Only the slider moves here. When the time drops below zero the count stops, and the
            // actual GameOver comes from the death countdown coroutine.
            if (isRemainCount)
            {
                remainReviveTime -= Time.deltaTime;
                timerSlide.value = remainReviveTime;

                if (remainReviveTime < 0f)
                {
                    isRemainCount = false;
                }
            }
        }

        /// <summary>
        /// The colour is set before the trigger so the animation's first frame already uses it.
        /// </summary>
        public void SetTriggerFader(string name, Color color)
        {
            this.faderImage.color = color;
            this.faderAnimator.SetTrigger(name);
        }

        public void SetTriggerOverlayFader(string name, Color color)
        {
            this.overlayFaderImage.color = color;
            this.overlayFaderAnimator.SetTrigger(name);
        }

        public void SetSlotEnable(List<SlotScript> slots, int index, bool value)
        {
            // There is no range check, so the index must lie within slots.
            slots[index].SetButtonEnable(value);
        }


        /// <summary>
        /// If the info panel is showing this equipment slot, it is rebuilt so the durability text
        /// stays current.
        /// </summary>
        public void UpdateSlotDurability(int slotIndex)
        {
            // The UI index and the data index are the same number here.
            equipSlots[slotIndex].UpdateDurabilitySlider();
            // All three tests are needed; without them, a durability change on one slot would
            // overwrite the panel while it shows a different slot.
            if (this.isInfoPanelActive && lastSelectSlotType == SlotType.EquipmentSlot && slotIndex == lastSelectSlotIndex)
            {
                this.UpdateInfoPanel(pm.prm.equipmentSlots[slotIndex].itemData, slotIndex);
            }
        }

        public void UpdateMaterialSlotQuantity(Slot slot)
        {
            // The data slot carries its own index, which picks the matching UI slot.
            materialSlots[slot.slotIndex].UpdateQuantityText(slot);
        }

        public void UpdateInstantSlotQuantity(Slot slot)
        {
            instantSlots[slot.slotIndex].UpdateQuantityText(slot);
        }

        /// <summary>
        /// Keeps one heart per two points of buffedHp and fills hearts from player.health. Example:
        /// buffedHp 7 gives 3 hearts, since the odd point is dropped. Health 5 then gives 2 full
        /// hearts, 1 half and 0 empty; health 4 gives full, full, empty.
        /// </summary>
        public void UpdateHealthUI()
        {
            int uiHearts = hearts.Count;
            int realHearts = pm.prm.player.buffedHp / 2;
            if (uiHearts < realHearts)
            {
                AddHeartToContainer(realHearts - uiHearts);
            }else if (uiHearts > realHearts)
            {
                RemoveHeartFromContainer(uiHearts - realHearts);
            }
            

            // Both branches amount to Mathf.Clamp(count, 2, 5). With 0 or 1 heart the grid
            // constraint is 2, with 3 hearts it is 3, and with 8 hearts it is 5.
            if (hearts.Count <= 5)
            {
                heartGrid.constraintCount = Mathf.Clamp(hearts.Count, 2, 5);
            }
            else
            {
                heartGrid.constraintCount = 5;
            }

            int bigHeartNum = pm.prm.player.health / 2;
            int smallHeartNum = pm.prm.player.health % 2 == 1 ? 1 : 0;
            // This flag lets only one half heart appear, at the first index after the full ones.
            bool isSmallHeartInit = false;
            for (int i = 0; i < hearts.Count; i++)
            {
           
                if (i < bigHeartNum)
                {
                    hearts[i].SetImageActive(2);
                }
                else if (!isSmallHeartInit && smallHeartNum == 1)
                {
                    hearts[i].SetImageActive(1);
                    isSmallHeartInit = true;
                }
                else
                {
                    hearts[i].SetImageActive(0);
                }
            }
        }

        /// <summary>
        /// New hearts are named after their list position, so names continue the sequence. For
        /// example, with 3 hearts present, adding 2 creates Slot_heart_3 and Slot_heart_4. Each new
        /// heart plays its "update" animation.
        /// </summary>
        public void AddHeartToContainer(int count)
        {
            int firstIndex = hearts.Count;

            for (int i = 0; i < count; i++)
            {   
                HeartImageScript heart = Instantiate(heartPrefab, Vector3.zero, Quaternion.identity);
                // SetParent keeps the world transform, so the local position and scale are reset
                // right after to sit cleanly in the container.
                heart.transform.SetParent(heartContainer);
                heart.transform.localPosition = Vector2.zero;
                heart.transform.localScale = Vector2.one;
                heart.gameObject.name = "Slot_heart_" + (firstIndex + i).ToString();
                heart.animator.SetTrigger("update");
                hearts.Add(heart);
            }
        }

        /// <summary>
        /// Removes hearts from the end of the list. A count larger than hearts.Count makes the
        /// index -1, which throws. UpdateHealthUI passes only the difference, which stays in range.
        /// </summary>
        public void RemoveHeartFromContainer(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Destroy is deferred to the end of the frame, but RemoveAt drops the entry at
                // once, so the next pass reaches the new last heart.
                Destroy(hearts[hearts.Count - 1].gameObject);
                hearts.RemoveAt(hearts.Count - 1);
            }
        }

        /// <summary>
        /// Shows progress within a 10-point level. Example: exp 23 gives "3/10" with the slider at
        /// 3 of 10. In C#, % keeps the sign, so negative exp would show a negative remainder.
        /// </summary>
        public void UpdateExpUI(int playerExp, int playerLevel)
        {
            levelText.text = "LV" + playerLevel.ToString();
            expText.text = (playerExp % 10).ToString() + "/10";
            expSlider.maxValue = 10;
            expSlider.value = (playerExp % 10);
        }

        /// <summary>
        /// Both coin readouts change together, so the dead panel matches the top bar.
        /// </summary>
        public void UpdateCoinUI(int coinCount)
        {
            this.coinAnimator.SetTrigger("update");
            coinText.text = coinCount.ToString();

            this.coinAnimatorInDeadPanel.SetTrigger("update");
            coinTextInDeadPanel.text = coinCount.ToString();
        }

        public void UpdateScoreUI(int score)
        {
            scoreText.text = score.ToString();
        }

       

        /// <summary>
        /// The HUD is parented to the target so it follows it, and offset is then local to the
        /// target. Scale is reset because SetParent keeps world scale. The HUD is returned for the
        /// caller to keep updating.
        /// </summary>
        public HealthHUD MakeHealthHUD(Transform target, int startingHealth, Vector3 offset, bool isBoss)
        {
            HealthHUD hud = Instantiate(healthHUD);
            hud.transform.SetParent(target.transform);
            hud.transform.localScale = Vector3.one;
            hud.transform.localPosition = offset;
            hud.Init(target, startingHealth, isBoss);
            return hud;
        }

        public MessageHUD MakeMessageHUD(Transform target, string title, string message, Vector3 offset, bool isAlwaysOn)
        {
            MessageHUD hud = Instantiate(messageHUD);
            hud.transform.SetParent(target.transform);
            hud.transform.localScale = Vector3.one;
            hud.transform.localPosition = offset;
            hud.Init(target, title, message, isAlwaysOn);
            return hud;
        }

        /// <summary>
        /// Unlike the other HUDs, this one is parented to hudContainer, with the target and offset
        /// passed to Init. No HUD is created while prm reports the player dead.
        /// </summary>
        public void MakeCanvasMessageHud(Transform target, string message, Color color, Vector3 localOffset)
        {
            if (!pm.prm.isPlayerDead)
            {
                CanvasMessageHudScript hud = Instantiate(canvasMessageHUD);
                hud.transform.SetParent(hudContainer);
                hud.transform.localScale = Vector3.one;
                hud.Init(target, message, color, localOffset);
            }
        }

        /// <summary>
        /// Opening the info panel also switches playSceneState to item and closes an open craft
        /// panel, so the two never show together. Closing the info panel returns the state to home
        /// but does not reopen the craft panel.
        /// </summary>
        public void SetInfoPanelActive(bool value)
        {
            if (value)
            {
                pm.playSceneState = PlaySceneState.item;
            }else{
                pm.playSceneState = PlaySceneState.home;
            }

            if (value && this.isCraftPanelOpend)
            {
                this.craftPanel.CloseCraftPanel();
            }
            this.isInfoPanelActive = value;
            infoPanel.SetActive(value);
        }

        
        /// <summary>
        /// Resolves the item for the last selected equipment or material slot and rebuilds the
        /// panel from it. lastSelectSlotIndex must be a valid index in the chosen prm list.
        /// </summary>
        public void UpdateInfoPanel()
        {
            ItemModel itemData = null;
            if (this.lastSelectSlotType == SlotType.EquipmentSlot)
            {
                itemData = pm.prm.equipmentSlots[lastSelectSlotIndex].itemData;
            }
            else if (lastSelectSlotType == SlotType.MaterialSlot)
            {
                itemData = pm.prm.materialSlots[lastSelectSlotIndex].itemData;
            }
            UpdateInfoPanel(itemData, lastSelectSlotIndex);
        }

        /// <summary>
        /// Builds the item card and then opens the panel. An item of type none changes nothing
        /// except hiding the level panel, and the panel is not opened. Each cast below assumes the
        /// itemType matches the model's concrete class; a mismatch throws InvalidCastException.
        /// </summary>
        public void UpdateInfoPanel(ItemModel itemData, int slotIndex)
        {
            // The level panel is hidden first and only re-shown for equipment types, so it never
            // carries over from a previously shown item.
            this.infoLevelPanel.gameObject.SetActive(false);
            if (itemData.itemType != ItemType.none)
            {
                this.infoTitle.text = LanguageManager.Instance.GetTranslate(itemData.itemId);
                if(itemData.itemQuality == ItemQuality.normal)
                {
                    this.infoTitle.color = Color.white;
                } else if (itemData.itemQuality == ItemQuality.rare) {
                    this.infoTitle.color = Color.yellow;
                } else if (itemData.itemQuality == ItemQuality.unique)
                {
                    this.infoTitle.color = RepositoryManager.Instance.GetColor("unique");
                }

                // The type label key is "ui_" plus the lowercase enum name, so ItemType.weapon
                // looks up "ui_weapon".
                this.infoType.text = LanguageManager.Instance.GetTranslate("ui_"+itemData.itemType.ToString().ToLower());
                this.infoImage.sprite = SpriteManager.Instance.GetSprite(itemData.itemImage);

                string description = string.Empty;
                // Materials skip the description here because theirs is appended at the end. A
                // null or empty description adds nothing.
                if(itemData.itemType != ItemType.material && itemData.itemDesc != null && !itemData.itemDesc.Equals(string.Empty))
                {
                    description += itemData.itemDesc + "\n";
                }

                if (itemData.itemType == ItemType.weapon) {
                    WeaponModel weaponData = (WeaponModel)itemData;

                    description += LanguageManager.Instance.GetTranslate("ui_attack") + " <color=#CE3E3E>" + weaponData.stats.attack + "</color>";
                    // The attack speed label uses the same "ui_" plus lowercase enum name pattern
                    // as the type label.
                    description += ", " +LanguageManager.Instance.GetTranslate("ui_"+ weaponData.stats.attackSpeed.ToString().ToLower()) + "\n";
                    if (weaponData.isKnockBack)
                    {
                        description += LanguageManager.Instance.GetTranslate("ui_knockback") + "\n";
                    }
                }
                else if (itemData.itemType == ItemType.tool) {             
                    ToolModel toolData = (ToolModel)itemData;
                    description +=  LanguageManager.Instance.GetTranslate("ui_efficiency") + " <color=#CE3E3E>" + toolData.stats.efficiency + "</color>\n";
                }
                else if (itemData.itemType == ItemType.armor)
                {
                    ArmorModel armorData = (ArmorModel)itemData;
                    description +=  LanguageManager.Instance.GetTranslate("ui_defense") + " <color=#CE3E3E>" + armorData.stats.defense + "</color>\n";
                    if(armorData.stats.hp > 0)
                    {
                        description += LanguageManager.Instance.GetTranslate("ui_hp") + " <color=#CE3E3E>" + armorData.stats.hp + "</color>\n";
                    }
                }
                else if (itemData.itemType == ItemType.shield)
                {
                    ShieldModel shieldData = (ShieldModel)itemData;
                    description += LanguageManager.Instance.GetTranslate("ui_defense") + " <color=#CE3E3E>" + shieldData.stats.defense + "</color>\n";
                    if (shieldData.stats.hp > 0)
                    {
                        description += LanguageManager.Instance.GetTranslate("ui_hp") + " <color=#CE3E3E>" + shieldData.stats.hp + "</color>\n";
                    }
                    // Shield attack is listed only when positive, and it is shown in white rather
                    // than the red used for the other stats.
                    if (shieldData.stats.attack > 0)
                    {
                        description += LanguageManager.Instance.GetTranslate("ui_attack") + " <color=#fff>" + shieldData.stats.attack + "</color>\n";
                    }
                }
                else if (itemData.itemType == ItemType.helmet)
                {
                    HelmetModel helmetData = (HelmetModel)itemData;
                    description += LanguageManager.Instance.GetTranslate("ui_defense") + " <color=#CE3E3E>" + helmetData.stats.defense + "</color>\n";
                    if (helmetData.stats.hp > 0)
                    {
                        description += LanguageManager.Instance.GetTranslate("ui_hp") + " <color=#CE3E3E>" + helmetData.stats.hp + "</color>\n";
                    }
                }

                // These five equipment types show a level line and a durability line. Both read
                // pm.prm.equipmentSlots[slotIndex], so slotIndex must be an equipment slot index
                // whenever an equipment item is shown.
                if (itemData.itemType == ItemType.weapon 
                    || itemData.itemType == ItemType.tool 
                    || itemData.itemType == ItemType.armor 
                    || itemData.itemType == ItemType.shield
                    || itemData.itemType == ItemType.helmet)
                {
                    this.infoLevelText.text = string.Format("Level {0} of {1}", RepositoryManager.Instance.GetPlayerItemLevel(itemData.itemId), itemData.maxLevel);
                    this.infoLevelPanel.gameObject.SetActive(true);

                    // Shows the slot's current durability over the item's base value, for example
                    // "12/40".
                    description +=  LanguageManager.Instance.GetTranslate("ui_durability") + " "  + pm.prm.equipmentSlots[slotIndex].durability + "/" + itemData.stats.durability + "\n";
                    // The lock button shows only for equipment, and its sprite follows that slot's
                    // isLocked flag.
                    slotLockButton.gameObject.SetActive(true);
                    SetSlotLockState(pm.prm.equipmentSlots[slotIndex].isLocked);
                    
                }
                else
                {
                    slotLockButton.gameObject.SetActive(false);
                }

                // Materials show itemDesc here, after the rest, instead of at the top.
                if (itemData.itemType == ItemType.material)
                {
                    MaterialModel materialData = (MaterialModel)itemData;
                    description += materialData.itemDesc;

                }

                this.infoDesc.text = description;

                // Opening last means the card is complete before it shows. This also sets the item
                // scene state and closes the craft panel.
                SetInfoPanelActive(true);
            }
        }

        /// <summary>
        /// Pushes data slots into UI slots for all three lists. Slots whose data type is none are
        /// skipped, so their UI stays as it was.
        /// </summary>
        public void UpdateSlotUI()
        {
            for (int i = 0; i < this.equipSlots.Count; i++)
            {
                Slot slot = pm.prm.equipmentSlots[i];
                if (slot.itemType != ItemType.none)
                {
                    equipSlots[i].SetItemImage(slot.itemId);
                    equipSlots[i].SetSlotComponent(slot.itemType, slot.durability, slot.quantity);
                    equipSlots[i].UpdateDurabilitySlider();
                }
            }

            for (int i = 0; i < this.materialSlots.Count; i++)
            {
                Slot slot = pm.prm.materialSlots[i];
                if (slot.itemType != ItemType.none)
                {
                    materialSlots[i].SetItemImage(slot.itemId);
                    materialSlots[i].SetSlotComponent(slot.itemType, slot.durability, slot.quantity);
                    materialSlots[i].UpdateQuantityText(slot);
                }
            }

            for (int i = 0; i < this.instantSlots.Count; i++)
            {
                Slot slot = pm.prm.instantSlots[i];
                if (slot.itemType != ItemType.none)
                {
                    instantSlots[i].SetItemImage(slot.itemId);
                    instantSlots[i].SetSlotComponent(slot.itemType, slot.durability, slot.quantity);
                    instantSlots[i].UpdateQuantityText(slot);
                }
            }
        }


        /// <summary>
        /// Shows the death panel and starts the revive window. The counter runs 10, 9, …, 0, one
        /// number per second, so GameOver runs after about 11 seconds. The -1 last duration leaves
        /// the panel up. The slider's own 10-second timer runs alongside this countdown.
        /// </summary>
        public void DeadPanelFall()
        {
            deadPanelAnimator.SetTrigger("fall");

            ActivateCounterPanel(false, false, false, Color.red, 10, -1, GameOver);

            remainReviveTime = 10f;
            isRemainCount = true;
            SetReviveHeartContainer();

            // Coin revive is offered only when the balance covers the cost. This is what lets
            // ContinueGameWithCoin subtract the cost without a further check.
            if (ScoreManager.Instance.GetCoinBalance() >= pm.GetReviveCost())
            {
                continueWithCoinButton.interactable = true;
            }
            else
            {
                continueWithCoinButton.interactable = false;
            }

            int reviveCost = pm.GetReviveCost();
            reviveCostText.text = reviveCost.ToString();
        }

        /// <summary>
        /// Old children are cleared first, so repeated deaths do not stack hearts. There is one
        /// heart per two points of startingHealth; for example, 6 creates 3 hearts, passed 0, 0.1
        /// and 0.2 to Init.
        /// </summary>
        public void SetReviveHeartContainer()
        {
            DestroyChildGameObject(this.reviveHeartContainer);
            for (int i = 0; i < pm.prm.player.startingHealth / 2; i++)
            {
                Transform heart = Instantiate(reviveHeartPrefab, Vector3.zero, Quaternion.identity);
                heart.SetParent(reviveHeartContainer);
                heart.localPosition = Vector2.zero;
                heart.localScale = Vector2.one;
                ReviveHeart reviveHeart = heart.gameObject.GetComponent<ReviveHeart>();
                reviveHeart.Init(0.1f * i);
            }
        }

        /// <summary>
        /// Goes straight to the game-over panel. Unlike GameOver, it does not call pm.GameOver or
        /// stop the counter coroutine.
        /// </summary>
        public void GameOverWithoutRevive()
        {
            Debug.Log("DirectDeadPanelFall()");
            deadPanelAnimator.SetTrigger("gameover");

            this.DeactivateCounterPanel();

            // Compared before SetScorePanel runs, because that method stores the new best and a
            // later comparison would no longer show the record.
            bool isBestScore = (ScoreManager.Instance.GetScore() > ScoreManager.Instance.GetBestScore());

            Debug.Log(ScoreManager.Instance.GetScore());
            Debug.Log(ScoreManager.Instance.GetBestScore());

            string gameOverMessage = pm.prm.player.characterData.characterName + "\n" + LanguageManager.Instance.GetTranslate("ui_act") + " " + pm.currentStageData.actNumber + ", ";
            if (pm.currentStageData.stageType == StageType.town)
            {
                gameOverMessage += LanguageManager.Instance.GetTranslate("sc_stage_town")+ "\n";
            }
            else
            {
                gameOverMessage += LanguageManager.Instance.GetTranslate("ui_stage") + " " + pm.currentStageData.stageNumber + "\n";
            }

            // The "Killed By" prefix is a literal and is not passed through LanguageManager.
            gameOverMessage += "<color=red>Killed By : " + pm.lastHitFrom + "</color>";

            resultLabel.text = gameOverMessage;

            SetScorePanel(isBestScore);
        }

        /// <summary>
        /// Fills the score breakdown and submits the score. When isBestScore is true, it stores the
        /// score as the new best and tags the total. Doubling coins is offered only when the run
        /// earned coins.
        /// </summary>
        public void SetScorePanel(bool isBestScore)
        {
            Debug.Log("PUM.SetScorePanel("+isBestScore+")");

            killScore.text = ScoreManager.Instance.scoreData.killScore.ToString();
            comboScore.text = ScoreManager.Instance.scoreData.comboScore.ToString();
            coinScore.text = ScoreManager.Instance.scoreData.coinScore.ToString();
            craftingScore.text = ScoreManager.Instance.scoreData.craftScore.ToString();
            shrineScore.text = ScoreManager.Instance.scoreData.shrineScore.ToString();
            questScore.text = ScoreManager.Instance.scoreData.questScore.ToString();
            totalScore.text = ScoreManager.Instance.scoreData.score.ToString();

            ScoreManager.Instance.SendScoreToPlatform(ScoreManager.Instance.GetScore());

            if (isBestScore)
            {
                totalScore.text = ScoreManager.Instance.scoreData.score.ToString() + " <color=red>(" + LanguageManager.Instance.GetTranslate("ui_best") + ")</color>";
                
                ScoreManager.Instance.SetBestScore(ScoreManager.Instance.GetScore());
            }
            else
            {
                totalScore.text = ScoreManager.Instance.scoreData.score.ToString();
            }

            if (ScoreManager.Instance.scoreData.coinScore > 0)
            {
                doubleCoinButton.interactable = true;
            }
            else
            {
                doubleCoinButton.interactable = false;
            }
        }

        /// <summary>
        /// isAdRunning is set before the ad shows; DoubleCoinCallBack handles the outcome.
        /// </summary>
        public void DoubleCoin()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = DoubleCoinCallBack;

            pm.isAdRunning = true;
            AdsManager.Instance.ShowAd(options, "doubleCoinWithAd");
        }

        /// <summary>
        /// A finished ad clears isAdRunning and pays out. A failed ad also pays out. A skipped ad
        /// pays nothing and changes no state.
        /// </summary>
        public void DoubleCoinCallBack(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("ad finished");

                    pm.isAdRunning = false;
                    this.GivePlayerDoubleCoin();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("skipped");
                    break;
                case ShowResult.Failed:
                    Debug.Log("failed");
                    this.GivePlayerDoubleCoin();
                    break;
            }
        }


        /// <summary>
        /// Adds coinScore to the balance a second time and shows it as "N+N". The total displayed
        /// and compared is score plus coinScore. Example: score 500, coinScore 40 and best 520 show
        /// and store 540. Disabling the button allows one doubling per result panel.
        /// </summary>
        public void GivePlayerDoubleCoin()
        {
            coinScore.text = "<color=red>" + ScoreManager.Instance.scoreData.coinScore.ToString() + "+" + ScoreManager.Instance.scoreData.coinScore.ToString() + "</color>";
            doubleCoinButton.interactable = false;

            ScoreManager.Instance.AddCoinToBalance(ScoreManager.Instance.scoreData.coinScore);
            UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
            SoundManager.Instance.Play("coin_use");

            bool isBestScore = ((ScoreManager.Instance.GetScore() + ScoreManager.Instance.scoreData.coinScore) > ScoreManager.Instance.GetBestScore());

            ScoreManager.Instance.SendScoreToPlatform(ScoreManager.Instance.GetScore());

            if (isBestScore)
            {
                totalScore.text = (ScoreManager.Instance.GetScore() + ScoreManager.Instance.scoreData.coinScore).ToString() + " <color=red>(" + LanguageManager.Instance.GetTranslate("ui_best") + ")</color>";

                ScoreManager.Instance.SetBestScore(ScoreManager.Instance.GetScore() + ScoreManager.Instance.scoreData.coinScore);
            }
            else
            {
                totalScore.text = (ScoreManager.Instance.GetScore() + ScoreManager.Instance.scoreData.coinScore).ToString();
            }
        }

        /// <summary>
        /// Same ad pattern as DoubleCoin, but the reward is a flat 100 coins through
        /// ShowAdAndGiveCoinCallBack.
        /// </summary>
        public void ShowAdAndGiveCoin()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = ShowAdAndGiveCoinCallBack;

            pm.isAdRunning = true;
            AdsManager.Instance.ShowAd(options, "coinWithAd");
        }

        public void ShowAdAndGiveCoinCallBack(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("ad finished");

                    pm.isAdRunning = false;
                    this.GivePlayer100Coin();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("skipped");
                    break;
                case ShowResult.Failed:
                    Debug.Log("failed");
                    this.GivePlayer100Coin();
                    break;
            }
        }


        /// <summary>
        /// Hiding the button after the payout means this reward can be claimed once while the
        /// button is gone.
        /// </summary>
        public void GivePlayer100Coin()
        {
            ScoreManager.Instance.AddCoinToBalance(100);
            UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
            SoundManager.Instance.Play("coin_use");

            adAndCoinButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Invoke calls the helper by its string name after value seconds, so renaming
        /// DisableAdAndCoinButtonHelper breaks this call without a compile error.
        /// </summary>
        public void DisableAdAndCoinButton(int value)
        {
            Invoke("DisableAdAndCoinButtonHelper", value);
        }

        public void DisableAdAndCoinButtonHelper()
        {
            // Hides the whole wrapper, not only the button.
            adAndCoinWrapper.SetActive(false);
        }

        /// <summary>
        /// Revive through an ad. ContinueGameCallBack decides whether the revive proceeds.
        /// </summary>
        public void ContinueGame()
        {
            Debug.Log("PUM.ContinueGame()");

            ShowOptions options = new ShowOptions();
            options.resultCallback = ContinueGameCallBack;

            pm.isAdRunning = true;
            AdsManager.Instance.ShowAd(options, "reviveWithAd");
        }

        /// <summary>
        /// The coin button is only interactable when the balance covers GetReviveCost, as set in
        /// DeadPanelFall, so the cost is removed here directly.
        /// </summary>
        public void ContinueGameWithCoin()
        {
            Debug.Log("PUM.ContinueGameWithCoin()");
            GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f);


            ScoreManager.Instance.RemoveCoinFromBalance(pm.GetReviveCost());
            UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
            PrepareContinueGame();
        }

        /// <summary>
        /// A finished ad and a failed ad both lead to PrepareContinueGame. A skipped ad leaves the
        /// dead panel up.
        /// </summary>
        private void ContinueGameCallBack(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("ad finished");

                    pm.isAdRunning = false;
                    GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f);

                    PrepareContinueGame();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("skipped");
                    break;
                case ShowResult.Failed:
                    Debug.Log("failed");
                    PrepareContinueGame();
                    break;
            }
        }

        /// <summary>
        /// Stops the death countdown first, so its GameOver callback cannot fire after the revive
        /// starts.
        /// </summary>
        private void PrepareContinueGame()
        {
            this.StopCoroutine(this.lastCounterCoroutine);

            // This counter overlaps the panel that is already visible, so no "on" trigger is
            // needed. It shows 3, 2, 1, 0 over 4 seconds, then calls ContinueGameGo and fades out
            // 1 second later.
            ActivateCounterPanel(true, true, true, Color.white, 3, 1, ContinueGameGo);
            this.deadPanelAnimator.SetTrigger("continue");
            pm.ContinueGame();
            // Returns the camera to basicCameraSize.
            pm.cc.Zoom(pm.cc.basicCameraSize, 1f);
        }

        /// <summary>
        /// Runs at the end of the revive countdown. isGamePlaying is set last, after the "start"
        /// text is up.
        /// </summary>
        public void ContinueGameGo()
        {
            Debug.Log("ContinueGameGo");
            pm.em.ContinueGame();
            SetCounterPanelTextAs(LanguageManager.Instance.GetTranslate("ui_start"), string.Empty);
            pm.isGamePlaying = true;
        }

        /// <summary>
        /// pm.GameOver runs before the panel is built. isBestScore is taken before SetScorePanel
        /// stores a new best.
        /// </summary>
        public void GameOver()
        {
            Debug.Log("PUM.GameOver()");

            pm.GameOver();

            deadPanelAnimator.SetTrigger("gameover");

            DeactivateCounterPanel();


            bool isBestScore = (ScoreManager.Instance.GetScore() > ScoreManager.Instance.GetBestScore());
            string gameOverMessage = pm.prm.player.characterData.characterName + "\n" + LanguageManager.Instance.GetTranslate("ui_act") + " " + pm.currentStageData.actNumber + ", ";
            if (pm.currentStageData.stageType == StageType.town)
            {
                gameOverMessage += LanguageManager.Instance.GetTranslate("sc_stage_town") +"\n";
            }
            else
            {
                gameOverMessage += LanguageManager.Instance.GetTranslate("ui_stage") + " " + pm.currentStageData.stageNumber + "\n";
            }

            gameOverMessage += "<color=red>Killed By : " + pm.lastHitFrom + "</color>";

            resultLabel.text = gameOverMessage;

            SetScorePanel(isBestScore);
        }

        /// <summary>
        /// Shows the clear panel. Its message always names the stage number, with no town case, and
        /// resultLabel is assigned only after the score panel is filled.
        /// </summary>
        public void ClearGame()
        {
            Debug.Log("PUM.ClearGame()");

            deadPanelAnimator.SetTrigger("cleargame");

            this.DeactivateCounterPanel();

            bool isBestScore = (ScoreManager.Instance.GetScore() > ScoreManager.Instance.GetBestScore());

            string gameOverMessage = pm.prm.player.characterData.characterName + "\n" + LanguageManager.Instance.GetTranslate("ui_act") + " " + pm.currentStageData.actNumber + ", " + LanguageManager.Instance.GetTranslate("ui_stage") + " " + pm.currentStageData.stageNumber + "\n" 
                                   + "<color=red>" + LanguageManager.Instance.GetTranslate("ui_cleargame") + "</color>";

            SetScorePanel(isBestScore);

            ScoreManager.Instance.SendScoreToPlatform(ScoreManager.Instance.GetScore());

            if (ScoreManager.Instance.GetScore() > ScoreManager.Instance.GetBestScore())
            {
                ScoreManager.Instance.SetBestScore(ScoreManager.Instance.GetScore());
            }

            resultLabel.text = gameOverMessage;
        }

        /// <summary>
        /// isOverlap skips the "on" trigger for when the panel is already visible. The gradation
        /// follows withGradation, and the counter text starts at duration in the given colour.
        /// After lastMessageDuration seconds the panel fades, except when that value is -1, which
        /// keeps it up.
        /// </summary>
        public void ActivateCounterPanel(bool isOverlap, bool isFadeout, bool withGradation, Color color, int duration, int lastMessageDuration, System.Action callback)
        {
            if (withGradation)
            {
                counterGradation.enabled = true;
            }
            else
            {
                counterGradation.enabled = false;
            }
            counterText.text = duration.ToString();
            counterText.color = color;

            if (!isOverlap){
                counterPanelAnimator.SetTrigger("on");
            }

            // The handle is stored so PrepareContinueGame and the give-up button can stop this
            // countdown.
            lastCounterCoroutine = StartCoroutine(StartCounterCo(duration, lastMessageDuration, callback, true));
        }


        public void DeactivateCounterPanel()
        {
            counterPanelAnimator.SetTrigger("off");
        }

        /// <summary>
        /// When duration is positive, shows duration down to 0 with a "pop" each second, taking
        /// duration + 1 seconds; otherwise the callback runs immediately. The callback fires before
        /// the last-message wait, so it can replace the text shown during that wait.
        /// </summary>
        IEnumerator StartCounterCo(int duration, int lastMessageDuration, System.Action callback, bool isFadeout)
        {
            // Clears both texts first, so a callback that writes no text leaves the panel blank.
            // With a positive duration, the count overwrites the main text at once.
            SetCounterPanelTextAs("", "");
            int remainCount = duration;
            if (duration > 0)
            {
                while (remainCount > -1)
                {
                    counterText.text = remainCount.ToString();
                    SoundManager.Instance.Play("pop");
                    yield return new WaitForSeconds(1.0f);
                    remainCount--;
                }
            }
            

            if (callback != null)
            {
                callback();
            }

            
            
            if ( lastMessageDuration != -1)
            {
                
                // WaitForSeconds follows Time.timeScale, so a pause stretches this wait, as it
                // does the one-second ticks above.
                yield return new WaitForSeconds(lastMessageDuration);

                if (isFadeout)
                {
                    counterPanelAnimator.SetTrigger("off");
                }
            }
        }

        private void SetCounterPanelTextAs(string message1, string message2)
        {
            counterText.text = message1;
            subCounterText.text = message2;
        }

        public void UpdateKillComboUI(string message)
        {
            this.killComboText.text = message;
            this.killComboAnimator.SetTrigger("update");
        }

        /*
         * call this method when new item slot data set.
         */
        public void ExpandPanelDeactiveTime()
        {
            // realtimeSinceStartup ignores Time.timeScale, so the deadline is the same whether or
            // not the game is paused.
            this.infoPanelDeactiveTime = Time.realtimeSinceStartup + this.infoPanelLifeTime;
        }

        /// <summary>
        /// Runs at most once per instance, because isCraftEventOccur is never reset here.
        /// </summary>
        public void SetCraftButtonBlink()
        {
            if (!this.isCraftEventOccur)
            {
                StartCoroutine(CraftButtonBlinkCo());
                this.isCraftEventOccur = true;
            }
        }

        /// <summary>
        /// Alternates colorA and colorB every 0.5 seconds until the craft button is clicked. Since
        /// WaitForSeconds uses scaled time, the blinking pauses when timeScale is 0.
        /// </summary>
        IEnumerator CraftButtonBlinkCo()
        {
            bool isColorA = true;
            while (!this.craftPanelButtonClicked)
            {
                if (isColorA)
                {
                    this.craftPanelOpenButtonImage.color = colorA;
                }
                else
                {
                    this.craftPanelOpenButtonImage.color = colorB;
                }

                isColorA = !isColorA;

                yield return new WaitForSeconds(0.5f);
            }
        }

        public void UnlockItem(string itemId)
        {
            SoundManager.Instance.Play("success");
            // The dictionary indexer throws KeyNotFoundException for an unknown itemId.
            ItemModel itemModel = RepositoryManager.Instance.itemDictionary[itemId];

            unlockItemImage.sprite = SpriteManager.Instance.GetSprite(itemModel.itemImage);
            // The translated "ui_unlockmessage" text is used as a format string, with {0} replaced
            // by the translated item name.
            unlockMessage.text = string.Format(LanguageManager.Instance.GetTranslate("ui_unlockmessage"), LanguageManager.Instance.GetTranslate(itemId));
            unlockUnimator.SetTrigger("update");
        }

        public void UnlockEnemy(string enemyId, int gameDifficulty)
        {
            SoundManager.Instance.Play("success");
            EnemyModel enemyModel = RepositoryManager.Instance.enemyDictionary[enemyId];

            // The enemy sprite key is "enemy_" followed by the enemy's id.
            enemyImage.sprite = SpriteManager.Instance.GetSprite("enemy_" + enemyModel.enemyId);
            enemyName.text = enemyModel.enemyName;
            enemyUnlockUnimator.SetTrigger("update");

            // The first gameDifficulty stars are filled and yellow, and the rest are empty and
            // white. For example, difficulty 2 with 3 stars gives filled, filled, empty. A
            // difficulty of 0 or below leaves every star empty.
            for (int i=0; i<this.stars.Length; i++)
            {
                if(i< gameDifficulty)
                {
                    this.stars[i].sprite = this.filledStar;
                    this.stars[i].color = Color.yellow;
                }
                else
                {
                    this.stars[i].sprite = this.emptyStar;
                    this.stars[i].color = Color.white;
                }
            }
        }

        //slot
        public void SetSlotLockState(bool value)
        {
            if (value)
            {
                this.slotLockButtonImage.sprite = this.lockedSprite;
            }
            else
            {
                this.slotLockButtonImage.sprite = this.unlockedSprite;
            }
           

        }

        /// <summary>
        /// Text and slider are set before the "show" trigger, so the panel appears with current
        /// values.
        /// </summary>
        public void InitQuestPanel(string questDesc, int questValue, int questGoal)
        {
            UpdateQuestDesc(questDesc);
            UpdateQuestPanel(questValue, questGoal);
            questAnimator.SetTrigger("show");
        }

        public void UpdateQuestDesc(string questDesc)
        {
            this.questDesc.text = questDesc;
        }

        /// <summary>
        /// The goal becomes the slider maximum. For example, 3 of 10 shows "3/10" with the slider
        /// at 30 percent.
        /// </summary>
        public void UpdateQuestPanel(int questValue, int questGoal)
        {
            questSlider.maxValue = questGoal;
            questSlider.value = questValue;

            this.questValue.text = questValue.ToString() + "/" + questGoal.ToString();
        }

        /// <summary>
        /// The new quest is assigned at once, but the panel refreshes 3 seconds later through a
        /// name-based Invoke, so a rename of QuestCompleteHelper breaks it silently.
        /// </summary>
        public void QuestComplete()
        {
            QuestManager.Instance.AssignNewQuest();
            Invoke("QuestCompleteHelper", 3);
        }

        private void QuestCompleteHelper()
        {
            string questId = QuestManager.Instance.questId;
            int questValue = QuestManager.Instance.questValue;
            // The goal is looked up by the current questId. The description key is "quest_" plus
            // that id, with {0} replaced by the goal.
            int questGoal = QuestManager.Instance.questGoal[QuestManager.Instance.questId];
            string questDesc = string.Format(LanguageManager.Instance.GetTranslate("quest_" + questId), questGoal);


            InitQuestPanel(questDesc, questValue, questGoal);
        }

        /// <summary>
        /// Shifts the UI by 50-unit steps. When on, top and top-right wrappers move down 50, bottom
        /// wrappers move up 50, middle heights shrink from -180 to -280, craft height goes from
        /// -380 to -480, and result height from 0 to -100. When off, all of these return to their
        /// base values.
        /// </summary>
        public void SetPaddingActive(bool value)
        {
            float oneStepPadding = 50.0f;
            if (value)
            {
                for (int i = 0; i < this.padding_top.Length; i++)
                {
                    // The whole anchoredPosition is replaced, so any x offset on these wrappers is
                    // reset to 0.
                    this.padding_top[i].anchoredPosition = new Vector2(0, -oneStepPadding);
                }

                for (int i = 0; i < this.padding_topright.Length; i++)
                {
                    this.padding_topright[i].anchoredPosition = new Vector2(0, -oneStepPadding);
                }

                for (int i = 0; i < this.padding_bottom.Length; i++)
                {
                    this.padding_bottom[i].anchoredPosition = new Vector2(0, oneStepPadding);
                }

                for (int i = 0; i < this.padding_middle.Length; i++)
                {
                    this.padding_middle[i].sizeDelta = new Vector2(0, -180f - oneStepPadding*2);
                }

                this.padding_craft.sizeDelta = new Vector2(610.0f, -480.0f);
                this.padding_result.sizeDelta = new Vector2(0, -100.0f);
            }
            else
            {
                for (int i = 0; i < this.padding_top.Length; i++)
                {
                    this.padding_top[i].anchoredPosition = new Vector2(0, 0.0f);
                }

                for (int i = 0; i < this.padding_topright.Length; i++)
                {
                    this.padding_topright[i].anchoredPosition = new Vector2(0, 0.0f);
                }

                for (int i = 0; i < this.padding_bottom.Length; i++)
                    {
                        this.padding_bottom[i].anchoredPosition = new Vector2(0, 0.0f);
                    }

                for (int i = 0; i < this.padding_middle.Length; i++)
                {
                    this.padding_middle[i].sizeDelta = new Vector2(0, -180f);
                }

                this.padding_craft.sizeDelta = new Vector2(610.0f, -380.0f);
                    this.padding_result.sizeDelta = new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Gathers every child into a list before destroying any. Destroy takes effect at the end
        /// of the frame, so the children still exist, and still count as children, until then.
        /// </summary>
        public void DestroyChildGameObject(Transform parent)
        {
            List<GameObject> childList = new List<GameObject>();
            foreach(Transform child in parent)
            {
                childList.Add(child.gameObject);
            }
            childList.ForEach(child => Destroy(child));
        }
    }

}
