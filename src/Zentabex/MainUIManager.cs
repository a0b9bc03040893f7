/*
 * Drives the home menu screen. Awake wires the menu's buttons to their handlers. Init then reads
 * the stored preferences, best score and saved run through the singleton managers, and sets the
 * matching labels, icons, canvas scale and layout. Settings navigation is a small state machine
 * kept in settingMenuType: opening a sub-panel records its type, and the back button uses that
 * type to either return to the main settings list or close settings and set mainSceneState back to
 * home. Each toggle reads the current value from a manager, writes the opposite back, and then
 * updates the label key, icon or layout to match. Other scripts push data in through the public
 * Update and Set methods: stage, start items, equipment and coin count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

namespace Zentabex
{
    public class MainUIManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for the mam property. It stays null until mam is first read.
        /// </summary>
        private MainManager _mam;
        /// <summary>
        /// Lazily finds the object tagged "MainManager" on first access and caches its component,
        /// so later reads skip the scene search. Unity's == null is also true for a destroyed
        /// component, so a destroyed MainManager would be looked up again.
        /// </summary>
        private MainManager mam
        {
            get
            {
                if (_mam == null)
                {
                    _mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();
                }
                return _mam;
            }
        }

        /// <summary>
        /// Groups of rect transforms that SetPaddingActive moves to add or remove a margin at the
        /// screen edges. Any of these arrays may be empty; the loops then do nothing.
        /// </summary>
        [Header("Padding Wrapper")]
        public RectTransform[] padding_top;
        public RectTransform[] padding_topleft;
        public RectTransform[] padding_topright;
        public RectTransform[] padding_bottom;
        public RectTransform[] padding_bottomleft;
        public RectTransform[] padding_bottomright;
        public RectTransform[] padding_middle;

        [Header("Fader")]
        public Animator faderAnimator;

        [Header("Tap To Play")]
        public Animator tapToPlayAnimator;

        public Transform tapToPlayPanel;
        public Button startButton;
        public Image characterImage;
        public CharacterEquipSlot[] characterEquipSlot;

        [Header("Continue")]
        public GameObject continuePanel;
        public Button continueButton;
        public Text saveStageNumberText;
        public Image saveDifficultyImage;
        public Image saveCharacterImage;

        [Header("Upgrade")]
        public UpgradePanelScript upgradePanel;
        public Button upgradePanelButton;
        public Button upgradeBackButton;
        public Animator upgradePanelAnimator;
        public Button coinWithAdButton;

        [Header("Enemy")]
        public Button enemyButton;
        public EnemyPanel enemyPanel;


        [Header("Settings")]
        public Button settingButton;
        /// <summary>
        /// Records which settings sub-panel is showing. ShowSettingPanel and the Show*Panel methods
        /// set it, and ProcessSettingBackButton reads it to decide how far Back goes.
        /// </summary>
        public SettingMenuType settingMenuType;
        public Animator settingPanelAnimator;
        public Button settingBackButton;
        public Button languageButton;
        public Button qualityButton;
        public Button musicButton;
        public Button sfxButton;
        public Button controlButton;
        public Button paddingButton;
        public Button uiTypeButton;
        public Button tutorialButton;
        public Button creditButton;


        public Transform settingPanel;
        public Transform settingMainPanel;
        public Transform settingLanguagePanel;
        public Transform settingControlPanel;
        public Transform settingCreditPanel;

        public Image musicIcon;
        public Sprite musicOnImage;
        public Sprite musicOffImage;

        public Image sfxIcon;
        public Sprite sfxOnImage;
        public Sprite sfxOffImage;
        public Text audioLabel;

        public Button telsatroTwitterButton;
        public Button telsatroMailButton;

        public Text qualityLabel;
        public Image qualityIcon;
        public Sprite qualityHighImage;
        public Sprite qualityMediumImage;
        public Sprite qualityLowImage;

        /// <summary>
        /// Its reference resolution is switched between the phone and tablet layouts by
        /// InitCanvasScaler and ToggleUIType.
        /// </summary>
        public CanvasScaler mainUiCanvasScaler;

        public Text uiTypeLabel;
        public Image uiTypeIcon;
        public Sprite uiTypePhoneSprite;
        public Sprite uiTypeTabletSprite;

        public Text paddingLabel;
        public Image paddingIcon;
        public Sprite paddingOnSprite;
        public Sprite paddingOffSprite;

        public Text controlLabel;
        public Image controlIcon;
        public Sprite controlSwipeImage;
        public Sprite controlDpadImage;

        public Button zentabexGameButton;

        public Text scoreLabel;

        [Header("Logo")]
        public Image logoImage;
        public Sprite englishLogo;
        public Sprite koreanLogo;
        public Sprite japaneseLogo;

        [Header("StartItem")]
        public Button getBetterItemButton;
        public Image startWeapon;
        public Image startTool;
        public Text startPotionQuantity;
        public Text startBombQuantity;
        public Color zentabexGreen;
        public Image startWeaponBg;
        public Image startToolBg;
        public Image startPotionQuantityBg;
        public Image startBombQuantityBg;
        public Text startWeaponLevel;
        public Text startToolLevel;
        public GameObject border1;
        public GameObject border2;
        public GameObject border3;
        public GameObject border4;

        public Animator startWeaponAnimator;
        public Animator startToolAnimator;
        public Animator startPotionAnimator;
        public Animator startBombAnimator;
        public Image watchVideoIcon;
        public Image randomizeItemIcon;

        [Header("Coin")]
        public Animator coinAnimator;
        public Animator coinAnimator2;
        public Text coinText;
        public Text coinText2;

        [Header("GPGS")]
        public Button leaderBoardButton;
        public Button achievementButton;

        [Header("StageButton")]
        public Text gameDifficultyText;
        public Image gameDifficultyImage;
        public Sprite normalSprite;
        public Sprite nightmareSprite;
        public Sprite hellSprite;

        public StagePanel stagePanel;
        public Button StageButton;
        public Text stageNumberText;
        public Image crownImage;

        [Header("Setting - Language")]
        public LanguageButton[] langButtons;

        [Header("Setting - Control")]
        public ControlButton[] controlButtons;

        [Header("Setting - Version")]
        public Text versionText;

        [Header("Character Select")]
        public Button characterSelect;
        public CharacterPanelScript characterPanel;

        [Header("ZentabexRebirth")]
        public ZentabexRebirthPanelScript zentabexRebirthPanel;
        public Button zentabexRebirthButton;

        /// <summary>
        /// Init runs before any listener is attached and before the fade-in trigger, so labels,
        /// icons and layout already match the stored preferences when the screen appears.
        /// </summary>
        private void Awake()
        {
            Init();

            zentabexRebirthButton.onClick.AddListener(delegate
            {
                zentabexRebirthPanel.OpenZentabexRebirthPanel();
            });

            settingButton.onClick.AddListener(delegate
            {
                ShowSettingPanel();
            });

            enemyButton.onClick.AddListener(delegate
            {
                enemyPanel.OpenEnemyPanel();
            });

            upgradePanelButton.onClick.AddListener(delegate
            {
                upgradePanel.OpenUpgradePanel();
            });

            characterSelect.onClick.AddListener(delegate
            {
                characterPanel.OpenCharacterPanel();
            });


            // New game: clears the continue flag and deletes the save before MainManager starts,
            // so the new run cannot pick up the old saved state.
            startButton.onClick.AddListener(delegate
            {
                GameManager.Instance.isContinueGame = false;
                SaveManager.Instance.RemoveSave();
                mam.StartGame();
            });

            // Continue: uses GameManager.saveData, which SetContinuePanel loads. The continue
            // panel is only activated when that load returned a save, so saveData is non-null
            // whenever this button is visible.
            continueButton.onClick.AddListener(delegate
            {
                GameManager.Instance.isContinueGame = true;
                GameManager.Instance.SetGameDifficulty(GameManager.Instance.saveData.gameDifficulty);
                mam.StartGame();
            });

            // Back in settings moves up one level rather than always closing. See
            // ProcessSettingBackButton.
            settingBackButton.onClick.AddListener(delegate
            {
                ProcessSettingBackButton();
            });

            upgradeBackButton.onClick.AddListener(delegate
            {
                ProcessUpgradeBackButton();
            });

            languageButton.onClick.AddListener(delegate
            {
                ShowLanguagePanel();
            });

            controlButton.onClick.AddListener(delegate
            {
                ShowControlPanel();
            });

            tutorialButton.onClick.AddListener(delegate
            {
                mam.PlayTutorial();
            });

            creditButton.onClick.AddListener(delegate
            {
                ShowCreditPanel();
            });

            musicButton.onClick.AddListener(delegate
            {
                ToggleMusicState();
            });

            sfxButton.onClick.AddListener(delegate
            {
                ToggleSFXState();
            });

            qualityButton.onClick.AddListener(delegate
            {
                ToggleQualityState();
            });

            paddingButton.onClick.AddListener(delegate
            {
                TogglePadding();
            });

            uiTypeButton.onClick.AddListener(delegate
            {
                ToggleUIType();
            });

            // These three buttons hand a fixed link to the operating system through
            // Application.OpenURL; the app itself does nothing more.
            telsatroTwitterButton.onClick.AddListener(delegate
            {
                Application.OpenURL("twitter://user?user_id=examplestudio");
            });

            telsatroMailButton.onClick.AddListener(delegate
            {
                Application.OpenURL("mailto:contact@studio.example");
            });

            zentabexGameButton.onClick.AddListener(delegate
            {
                Application.OpenURL("http://studio.example/zentabex");
            });

            // Leaderboard and achievement screens are delegated to the GPGSManager singleton.
            leaderBoardButton.onClick.AddListener(delegate
            {
                GPGSManager.Instance.ShowLeaderBoard();
            });

            achievementButton.onClick.AddListener(delegate
            {
                GPGSManager.Instance.ShowAchievement();
            });

            // Entry animations are triggered once the listeners are in place: the fader fades in
            // and the tap-to-play panel slides in.
            faderAnimator.SetTrigger("fadein");
            tapToPlayAnimator.SetTrigger("slidein");

            coinWithAdButton.onClick.AddListener(delegate
            {
                mam.GetCoinWithAd();
            });

            // The stage button opens the stage panel. Its look is set separately by
            // UpdateStageButton.
            this.StageButton.onClick.AddListener(delegate
            {
                stagePanel.OpenStagePanel();
            });
        }

        /// <summary>
        /// Sets every settings label and icon from stored values, in this order: canvas scale,
        /// version text, SFX, quality, UI type, padding, control type, best score, logo, continue
        /// panel. Music is not read here, so the music icon keeps whatever sprite the scene gives
        /// it until ToggleMusicState or ToggleSFXState runs.
        /// </summary>
        private void Init()
        {
            InitCanvasScaler();
            // Application.version is the app's build version string, shown in the settings screen.
            versionText.text = "Zentabex Version " + Application.version;

            // SFX On
            if (SoundManager.Instance.GetSFXState() == true)
            {
                audioLabel.GetComponent<LanguageComponent>().key = "ui_on";
                audioLabel.GetComponent<LanguageComponent>().UpdateText();
                sfxIcon.sprite = sfxOnImage;
            }
            // SFX Off
            else
            {
                audioLabel.GetComponent<LanguageComponent>().key = "ui_off";
                audioLabel.GetComponent<LanguageComponent>().UpdateText();
                sfxIcon.sprite = sfxOffImage;
            }

            // 1 : Low, 5 : high
            int quality = GameManager.Instance.GetQualityFromPref();
            // Only the stored values 1 and 5 are handled. Any other value leaves the quality label
            // and icon as they are in the scene.
            if (quality == 1)
            {
                qualityLabel.GetComponent<LanguageComponent>().key = "ui_quality_status_low";
                qualityLabel.GetComponent<LanguageComponent>().UpdateText();
                qualityIcon.sprite = qualityLowImage;
            }
            else if (quality == 5)
            {
                qualityLabel.GetComponent<LanguageComponent>().key = "ui_quality_status_high";
                qualityLabel.GetComponent<LanguageComponent>().UpdateText();
                qualityIcon.sprite = qualityHighImage;
            }

            // Any stored UI type other than "phone" is treated as tablet, the same rule
            // InitCanvasScaler and ToggleUIType use.
            string uiType = GameManager.Instance.GetUITypeFromPref();
            if (uiType.Equals("phone"))
            {
                uiTypeLabel.GetComponent<LanguageComponent>().key = "ui_phone";
                uiTypeLabel.GetComponent<LanguageComponent>().UpdateText();
                uiTypeIcon.sprite = uiTypePhoneSprite;
            }
            else
            {
                uiTypeLabel.GetComponent<LanguageComponent>().key = "ui_tablet";
                uiTypeLabel.GetComponent<LanguageComponent>().UpdateText();
                uiTypeIcon.sprite = uiTypeTabletSprite;
            }

            // Each branch sets only the key and sprite, then one UpdateText after the branch
            // refreshes the text. SetPaddingActive then moves the wrappers to match, so layout and
            // label agree from the start.
            bool paddingActive = GameManager.Instance.GetPaddingActive();
            if (paddingActive == true)
            {
                paddingLabel.GetComponent<LanguageComponent>().key = "ui_on";
                paddingIcon.sprite = paddingOnSprite;
            }
            else
            {
                paddingLabel.GetComponent<LanguageComponent>().key = "ui_off";
                paddingIcon.sprite = paddingOffSprite;
            }
            paddingLabel.GetComponent<LanguageComponent>().UpdateText();
            SetPaddingActive(paddingActive);

            // Despite its name, this refreshes the control-type label and icon in settings from
            // the stored control type.
            UpdateControlBackButton();

            scoreLabel.text = ScoreManager.Instance.GetBestScore().ToString();
            SetLogo();
            SetContinuePanel();
        }

        /// <summary>
        /// Picks the canvas reference resolution from the stored UI type: phone uses 640x1136
        /// (aspect about 0.56) and tablet uses 768x1024 (aspect 0.75). The scaler then fits the UI
        /// to the device against that size.
        /// </summary>
        private void InitCanvasScaler()
        {
            string uiType = GameManager.Instance.GetUITypeFromPref();
            if (uiType.Equals("phone"))
            {
                mainUiCanvasScaler.referenceResolution = new Vector2(640, 1136);
            }
            else
            {
                mainUiCanvasScaler.referenceResolution = new Vector2(768, 1024);
            }
        }

        /// <summary>
        /// Reloads the save on every call and stores it in GameManager.saveData, so calling this
        /// also refreshes the data the continue button later uses. A null load hides the continue
        /// panel.
        /// </summary>
        public void SetContinuePanel()
        {
            GameManager.Instance.saveData = SaveManager.Instance.Load();
            if (GameManager.Instance.saveData != null)
            {
                continuePanel.SetActive(true);
                string stageNumber = string.Empty;
                // The saved stage number is shown in one of three ways. -100 shows the translated
                // "ui_tutorial", any other negative number shows "ui_town", and zero or more is
                // shown as the number. For example, -100 gives the tutorial text, -3 gives the
                // town text and 7 gives "7".
                if (GameManager.Instance.saveData.stageNumber == -100)
                {
                    stageNumber = LanguageManager.Instance.GetTranslate("ui_tutorial");
                }
                else if (GameManager.Instance.saveData.stageNumber < 0)
                {
                    stageNumber = LanguageManager.Instance.GetTranslate("ui_town");
                }
                else
                {
                    stageNumber = GameManager.Instance.saveData.stageNumber.ToString();
                }
                saveStageNumberText.text = stageNumber;

                // A difficulty other than normal, nightmare or hell leaves the saved-difficulty
                // sprite unchanged.
                GameDifficulty gameDifficulty = GameManager.Instance.saveData.gameDifficulty;

                if (gameDifficulty == GameDifficulty.normal)
                {
                    saveDifficultyImage.sprite = normalSprite;
                }
                else if (gameDifficulty == GameDifficulty.nightmare)
                {
                    saveDifficultyImage.sprite = nightmareSprite;
                }
                else if (gameDifficulty == GameDifficulty.hell)
                {
                    saveDifficultyImage.sprite = hellSprite;
                }

                // Character sprites are looked up by the name "character_" plus the id, the same
                // convention UpdateStartEquipment uses.
                saveCharacterImage.sprite = SpriteManager.Instance.GetSprite("character_" + GameManager.Instance.saveData.characterId);
            }
            else
            {
                continuePanel.SetActive(false);
            }
        }

        /// <summary>
        /// Picks the logo sprite from the stored language. English, Korean and Japanese have their
        /// own logo, and any other language falls back to the English one.
        /// </summary>
        public void SetLogo()
        {
            LanguageType currentLanguageType = LanguageManager.Instance.GetLanguageTypeFromPref();
            if (currentLanguageType == LanguageType.english)
            {
                logoImage.sprite = englishLogo;
            }
            else if (currentLanguageType == LanguageType.korean)
            {
                logoImage.sprite = koreanLogo;
            }
            else if (currentLanguageType == LanguageType.japanese)
            {
                logoImage.sprite = japaneseLogo;
            }
            else
            {
                logoImage.sprite = englishLogo;
            }
        }

        /// <summary>
        /// Sets the stage button to show the difficulty icon, a tint taken from the stage's theme,
        /// and the translated "ui_stage" word followed by the stage number. The stage is read from
        /// stageDictionary by stageNumber, and the label uses the model's own stageNumber field.
        /// </summary>
        public void UpdateStageButton(GameDifficulty gameDifficulty, int stageNumber)
        {
            Debug.Log("MainUIManager.UpdateStageButton(" + gameDifficulty.ToString() + ")");
            if (gameDifficulty == GameDifficulty.normal)
            {
                gameDifficultyImage.sprite = normalSprite;
            }
            else if (gameDifficulty == GameDifficulty.nightmare)
            {
                gameDifficultyImage.sprite = nightmareSprite;
            }
            else if (gameDifficulty == GameDifficulty.hell)
            {
                gameDifficultyImage.sprite = hellSprite;
            }

            StageModel stageModel = RepositoryManager.Instance.stageDictionary[stageNumber];
            // The theme enum is turned into its name string and used as the key for the colour
            // lookup in RepositoryManager.
            StageButton.image.color = RepositoryManager.Instance.GetColor(stageModel.theme.ToString());
            stageNumberText.text = LanguageManager.Instance.GetTranslate("ui_stage") + " " + stageModel.stageNumber.ToString();
        }

        /// <summary>
        /// Only starts the fader's fade-out animation. Loading the game is not done here.
        /// </summary>
        public void StartGame()
        {
            faderAnimator.SetTrigger("fadeout");
        }

        /// <summary>
        /// Switches MainManager into the setting state, slides the tap-to-play panel out and fades
        /// settings in. The menu type is reset to Main so the first Back press closes settings.
        /// </summary>
        public void ShowSettingPanel()
        {
            mam.mainSceneState = MainSceneState.setting;
            tapToPlayAnimator.SetTrigger("slideout");
            settingPanelAnimator.SetTrigger("fadein");
            settingMenuType = SettingMenuType.Main;
        }

        /// <summary>
        /// Reverses the animations of ShowSettingPanel. It does not touch settingMenuType or
        /// mainSceneState; ProcessSettingBackButton sets those itself.
        /// </summary>
        public void HideSettingPanel()
        {
            tapToPlayAnimator.SetTrigger("slidein");
            settingPanelAnimator.SetTrigger("fadeout");
        }

        /// <summary>
        /// Back goes one level up. From Language, Control or Credit it hides that sub-panel, shows
        /// the main list and sets the type to Main. From Main it sets the type to None, hides
        /// settings and returns MainManager to home. When the type is None, no branch matches and
        /// nothing happens. Example: Control, then Back, gives Main; Back again gives None and
        /// home.
        /// </summary>
        public void ProcessSettingBackButton()
        {

            if (settingMenuType == SettingMenuType.Main)
            {
                settingMenuType = SettingMenuType.None;
                HideSettingPanel();
                mam.mainSceneState = MainSceneState.home;
            }
            else if (settingMenuType == SettingMenuType.Language)
            {
                settingMenuType = SettingMenuType.Main;
                settingLanguagePanel.gameObject.SetActive(false);
                settingMainPanel.gameObject.SetActive(true);
            }
            else if (settingMenuType == SettingMenuType.Control)
            {
                settingMenuType = SettingMenuType.Main;
                settingControlPanel.gameObject.SetActive(false);
                settingMainPanel.gameObject.SetActive(true);
            }
            else if (settingMenuType == SettingMenuType.Credit)
            {
                settingMenuType = SettingMenuType.Main;
                settingCreditPanel.gameObject.SetActive(false);
                settingMainPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Despite its name, this sets the control label key and icon from the stored control type.
        /// Both swipe1 and swipe2 use the swipe icon and differ only in their text key. A control
        /// type not listed here leaves the label unchanged.
        /// </summary>
        public void UpdateControlBackButton()
        {
            ControlType controlType = GameManager.Instance.GetControlTypeFromPref();
            if (controlType == ControlType.swipe1)
            {
                controlLabel.GetComponent<LanguageComponent>().key = "ui_control_swipe1";
                controlLabel.GetComponent<LanguageComponent>().UpdateText();
                controlIcon.sprite = controlSwipeImage;
            }
            else if (controlType == ControlType.swipe2)
            {
                controlLabel.GetComponent<LanguageComponent>().key = "ui_control_swipe2";
                controlLabel.GetComponent<LanguageComponent>().UpdateText();
                controlIcon.sprite = controlSwipeImage;
            }
            else if (controlType == ControlType.dpad)
            {
                controlLabel.GetComponent<LanguageComponent>().key = "ui_control_dpad";
                controlLabel.GetComponent<LanguageComponent>().UpdateText();
                controlIcon.sprite = controlDpadImage;
            }
        }

        /// <summary>
        /// Closing the upgrade panel is left to the panel's own CloseUpgradePanel.
        /// </summary>
        public void ProcessUpgradeBackButton()
        {
            upgradePanel.CloseUpgradePanel();
        }

        /// <summary>
        /// Replaces the main settings list with the language list. Each language button's border is
        /// turned on only when its languageType matches the stored language, so exactly the current
        /// language is highlighted if one button matches.
        /// </summary>
        private void ShowLanguagePanel()
        {
            settingMenuType = SettingMenuType.Language;
            settingMainPanel.gameObject.SetActive(false);
            settingLanguagePanel.gameObject.SetActive(true);

            LanguageType currentLanguageType = LanguageManager.Instance.GetLanguageTypeFromPref();
            for (int i = 0; i < langButtons.Length; i++)
            {
                langButtons[i].SetLanguageButtonBorder(langButtons[i].languageType == currentLanguageType);
            }
        }

        /// <summary>
        /// Same pattern as ShowLanguagePanel: shows the control list and highlights only the button
        /// whose controlType equals the stored control type.
        /// </summary>
        private void ShowControlPanel()
        {
            settingMenuType = SettingMenuType.Control;
            settingMainPanel.gameObject.SetActive(false);
            settingControlPanel.gameObject.SetActive(true);

            ControlType currentControlType = GameManager.Instance.GetControlTypeFromPref();
            for (int i = 0; i < controlButtons.Length; i++)
            {
                controlButtons[i].SetControlButtonBorderImage(controlButtons[i].controlType == currentControlType);
            }
        }

        /// <summary>
        /// Shows the credits in place of the main settings list and records Credit so Back returns
        /// to the main list.
        /// </summary>
        private void ShowCreditPanel()
        {
            settingMenuType = SettingMenuType.Credit;
            settingMainPanel.gameObject.SetActive(false);
            settingCreditPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Flips only the music state and icon. The shared audio label is changed only by the SFX
        /// toggle, so it does not change here.
        /// </summary>
        private void ToggleMusicState()
        {
            // Music On
            if (MusicManager.Instance.GetMusicState() == true)
            {
                MusicManager.Instance.SetMusicState(false);
                musicIcon.sprite = musicOffImage;
            }
            // Music Off
            else
            {
                MusicManager.Instance.SetMusicState(true);
                musicIcon.sprite = musicOnImage;
            }
        }

        /// <summary>
        /// The SFX toggle also drives music. Turning SFX off mutes music and sets both icons and
        /// the label to off; turning it on enables both. The "pop" sound is played only after SFX
        /// has been enabled, so it gives feedback when sound comes back on and is never played when
        /// switching off.
        /// </summary>
        private void ToggleSFXState()
        {
            // SFX On
            if (SoundManager.Instance.GetSFXState() == true)
            {
                SoundManager.Instance.SetSFXState(false);

                //disable music too
                MusicManager.Instance.SetMusicState(false);
                musicIcon.sprite = musicOffImage;

                audioLabel.GetComponent<LanguageComponent>().key = "ui_off";
                audioLabel.GetComponent<LanguageComponent>().UpdateText();
                sfxIcon.sprite = sfxOffImage;
            }
            // SFX Off
            else
            {
                SoundManager.Instance.SetSFXState(true);

                //enable music too
                MusicManager.Instance.SetMusicState(true);
                musicIcon.sprite = musicOnImage;

                sfxIcon.sprite = sfxOnImage;
                audioLabel.GetComponent<LanguageComponent>().key = "ui_on";
                audioLabel.GetComponent<LanguageComponent>().UpdateText();

                SoundManager.Instance.Play("pop");
            }
        }

        /// <summary>
        /// Swaps quality between 1 and 5, saving the new value through GameManager.SetQuality and
        /// updating the label and icon. Any other stored value matches neither branch, so the
        /// button does nothing until the stored quality is 1 or 5.
        /// </summary>
        private void ToggleQualityState()
        {
            // 1 : Low, 5 : high
            int quality = GameManager.Instance.GetQualityFromPref();
            //to High
            if (quality == 1)
            {
                GameManager.Instance.SetQuality(5);
                qualityLabel.GetComponent<LanguageComponent>().key = "ui_quality_status_high";
                qualityLabel.GetComponent<LanguageComponent>().UpdateText();
                qualityIcon.sprite = qualityHighImage;
            }
            else if (quality == 5)
            {
                GameManager.Instance.SetQuality(1);
                qualityLabel.GetComponent<LanguageComponent>().key = "ui_quality_status_low";
                qualityLabel.GetComponent<LanguageComponent>().UpdateText();
                qualityIcon.sprite = qualityLowImage;
            }
        }

        /// <summary>
        /// Reads the current padding flag once and saves its negation. The label, icon and layout
        /// all follow that same negated value. Example: if padding was true, false is saved, the
        /// label becomes "ui_off" and SetPaddingActive(false) puts the wrappers back to zero.
        /// </summary>
        private void TogglePadding()
        {
            bool paddingActive = GameManager.Instance.GetPaddingActive();
            GameManager.Instance.SetPaddingActive(!paddingActive);
            if (paddingActive == true)
            {
                paddingLabel.GetComponent<LanguageComponent>().key = "ui_off";
                paddingIcon.sprite = paddingOffSprite;
            }
            else
            {
                paddingLabel.GetComponent<LanguageComponent>().key = "ui_on";
                paddingIcon.sprite = paddingOnSprite;
            }
            paddingLabel.GetComponent<LanguageComponent>().UpdateText();
            SetPaddingActive(!paddingActive);
        }

        /// <summary>
        /// Applies the new reference resolution at once and saves the new type, so InitCanvasScaler
        /// picks it up on the next load. Any stored value other than "phone" switches to phone.
        /// </summary>
        private void ToggleUIType()
        {
            string uiType = GameManager.Instance.GetUITypeFromPref();
            if (uiType.Equals("phone"))
            {
                mainUiCanvasScaler.referenceResolution = new Vector2(768, 1024);
                GameManager.Instance.SetUITypeToPref("tablet");
                uiTypeLabel.GetComponent<LanguageComponent>().key = "ui_tablet";
                uiTypeLabel.GetComponent<LanguageComponent>().UpdateText();
                uiTypeIcon.sprite = uiTypeTabletSprite;
            }
            else
            {
                mainUiCanvasScaler.referenceResolution = new Vector2(640, 1136);
                GameManager.Instance.SetUITypeToPref("phone");
                uiTypeLabel.GetComponent<LanguageComponent>().key = "ui_phone";
                uiTypeLabel.GetComponent<LanguageComponent>().UpdateText();
                uiTypeIcon.sprite = uiTypePhoneSprite;
            }
        }

        /// <summary>
        /// Looks up the weapon and tool in itemDictionary by id and shows their sprites and the
        /// player's current level for each. The potion and bomb counts are shown as given.
        /// </summary>
        public void UpdateStartItem(string weaponId, string toolId, int potionQuantity, int bombQuantity)
        {
            ItemModel weaponItemModel = RepositoryManager.Instance.itemDictionary[weaponId];
            ItemModel toolItemModel = RepositoryManager.Instance.itemDictionary[toolId];

            startWeapon.sprite = SpriteManager.Instance.GetSprite(weaponItemModel.itemImage);
            startWeaponLevel.text = RepositoryManager.Instance.GetPlayerItemLevel(weaponItemModel.itemId).ToString();

            startTool.sprite = SpriteManager.Instance.GetSprite(toolItemModel.itemImage);
            startToolLevel.text = RepositoryManager.Instance.GetPlayerItemLevel(toolItemModel.itemId).ToString();

            startPotionQuantity.text = potionQuantity.ToString();
            startBombQuantity.text = bombQuantity.ToString();
        }

        /// <summary>
        /// Plays the "upgrade" trigger on all four start-item slots, swaps the watch-video icon for
        /// the randomize icon and shows the four borders. Nothing in this class switches these
        /// back.
        /// </summary>
        public void SetStartItemBright()
        {
            startWeaponAnimator.SetTrigger("upgrade");
            startToolAnimator.SetTrigger("upgrade");
            startPotionAnimator.SetTrigger("upgrade");
            startBombAnimator.SetTrigger("upgrade");
            watchVideoIcon.gameObject.SetActive(false);
            randomizeItemIcon.gameObject.SetActive(true);

            border1.SetActive(true);
            border2.SetActive(true);
            border3.SetActive(true);
            border4.SetActive(true);
        }

        /// <summary>
        /// Fills the equip slots by fixed index: 0 weapon, 1 tool, 2 armor, 3 shield, 4 helmet.
        /// characterEquipSlot must therefore hold at least five entries. The portrait uses the
        /// "character_" plus id sprite name.
        /// </summary>
        public void UpdateStartEquipment(string characterId)
        {
            CharacterModel characterModel = RepositoryManager.Instance.characterDictionary[characterId];
            characterEquipSlot[0].Init(characterModel.startWeaponId);
            characterEquipSlot[1].Init(characterModel.startToolId);
            characterEquipSlot[2].Init(characterModel.startArmorId);
            characterEquipSlot[3].Init(characterModel.startShieldId);
            characterEquipSlot[4].Init(characterModel.startHelmetId);

            characterImage.sprite = SpriteManager.Instance.GetSprite("character_" + characterId);
        }

        /// <summary>
        /// Plays the coin "update" animation and shows the new count. Only the first coin animator
        /// and text are changed here.
        /// </summary>
        public void UpdateCoinUI(int coinCount)
        {
            coinAnimator.SetTrigger("update");
            coinText.text = coinCount.ToString();
        }

        /// <summary>
        /// Moves the edge wrappers in from the screen edges by padding_y (50 units), or back to
        /// zero. Top and top-right groups move down by 50, the bottom group moves up by 50, and the
        /// middle group is shrunk in height to fit between them. The middle width is kept at 640.
        /// </summary>
        public void SetPaddingActive(bool value)
        {
            float padding_y = 50.0f;
            if (value == true)
            {
                for (int i = 0; i < padding_top.Length; i++)
                {
                    padding_top[i].anchoredPosition = new Vector2(0, -padding_y);
                }

                for (int i = 0; i < padding_topright.Length; i++)
                {
                    padding_topright[i].anchoredPosition = new Vector2(0, -padding_y);
                }

                for (int i = 0; i < padding_bottom.Length; i++)
                {
                    padding_bottom[i].anchoredPosition = new Vector2(0, padding_y);
                }

                for (int i = 0; i < padding_middle.Length; i++)
                {
                    // With padding on, the middle sizeDelta height is -(180 + 50 * 2) = -280,
                    // against -180 when off. The extra 100 is the 50 taken at each edge.
                    padding_middle[i].sizeDelta = new Vector2(640, -(180 + padding_y * 2));
                }
            }
            else
            {
                for (int i = 0; i < padding_top.Length; i++)
                {
                    padding_top[i].anchoredPosition = new Vector2(0, 0);
                }

                for (int i = 0; i < padding_topright.Length; i++)
                {
                    padding_topright[i].anchoredPosition = new Vector2(0, 0);
                }

                for (int i = 0; i < padding_bottom.Length; i++)
                {
                    padding_bottom[i].anchoredPosition = new Vector2(0, 0);
                }

                for (int i = 0; i < padding_middle.Length; i++)
                {
                    padding_middle[i].sizeDelta = new Vector2(640, -180);
                }
            }
        }
    }
}
