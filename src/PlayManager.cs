/*
 * Runs one play scene of a stage-based run. On Awake it builds the map from the current stage
 * number and seed, spawns and equips the player, and restores state from one of three sources: a
 * saved game when continuing, fresh starting gear at the first stage of a run, or the health and
 * slot snapshot that LoadPlayScene left in GameManager before the previous scene change. The map,
 * pool, player, enemy, object and input managers come from this GameObject, while the UI and
 * camera come from tagged objects, and each is cached. Stage events flow through ProcessStageEvent
 * to ClearStage, which picks the next stage number, fades out and reloads the scene a second
 * later; ClearGame, GameOver and the main-scene loaders end the run. SaveGame writes the run,
 * spawned enemies and objects into a SaveData that a later Awake reads back when GameManager flags
 * a continued game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zentabex;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// Cached references behind the properties below; Awake fills every one of them except _im,
    /// which is first looked up when im is read.
    /// </summary>
    MapManager _mm;
    ObjectPool _op;
    PlayerManager _prm;
    EnemyManager _em;
    ObjectManager _om;
    PlayUIManager _pum;
    CameraController _cc;
    InputManager _im;

    /// <summary>
    /// Grave prefabs for GameOver, which picks one at random, so the array must hold at least one
    /// entry.
    /// </summary>
    public Transform[] tombStones;
    /// <summary>
    /// Prefab placed at the player's map position when the final stage of a run is cleared.
    /// </summary>
    public Transform statue;
    public StageModel currentStageData;
    /// <summary>
    /// Set only by ClearGame.
    /// </summary>
    public bool isStageCleared = false;
    /// <summary>
    /// Cleared by PauseGame and set again by ResumeGame and at the end of Awake; the Escape handler
    /// and OnApplicationFocus only pause while it is true.
    /// </summary>
    [HideInInspector] public bool isGamePlaying = true;
    public bool isPaused = false;
    public string lastHitFrom = "";
    /// <summary>
    /// Guards ClearStage: once a clear has started, further "clear" messages are ignored for the
    /// rest of the scene.
    /// </summary>
    [HideInInspector] public bool clearEvent = false;
    /// <summary>
    /// While true, losing app focus on mobile does not pause the game.
    /// </summary>
    public bool isAdRunning = false;
    public Light sun;
    /// <summary>
    /// Prefix of the PlayerPrefs key under which Start records the current stage for each
    /// difficulty.
    /// </summary>
    public string startStagePref = "startstage";
    /// <summary>
    /// Selects which screen the Escape key acts on; PauseGame and ResumeGame switch it between
    /// pause and home.
    /// </summary>
    public PlaySceneState playSceneState;

    /// <summary>
    /// Makes the effects of GameOver run once even if it is called again.
    /// </summary>
    bool gameOverExecuted = false;

    /// <summary>
    /// Sibling components resolve with GetComponent on this GameObject and are cached after the
    /// first hit; a null result is looked up again on the next read.
    /// </summary>
    public MapManager mm
    {
        get
        {
            if (_mm == null)
            {
                _mm = GetComponent<MapManager>();
            }
            return _mm;
        }
    }

    public ObjectPool op
    {
        get
        {
            if (_op == null)
            {
                _op = GetComponent<ObjectPool>();
            }
            return _op;
        }
    }

    public PlayerManager prm
    {
        get
        {
            if (_prm == null)
            {
                _prm = GetComponent<PlayerManager>();
            }
            return _prm;
        }
    }

    public EnemyManager em
    {
        get
        {
            if (_em == null)
            {
                _em = GetComponent<EnemyManager>();
            }
            return _em;
        }
    }

    public ObjectManager om
    {
        get
        {
            if (_om == null)
            {
                _om = GetComponent<ObjectManager>();
            }
            return _om;
        }
    }

    /// <summary>
    /// The UI manager lives on another object found by tag; if no object carries the tag,
    /// FindGameObjectWithTag returns null and the chained GetComponent throws.
    /// </summary>
    public PlayUIManager pum
    {
        get
        {
            if (_pum == null)
                _pum = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();

            return _pum;
        }
    }

    public CameraController cc
    {
        get
        {
            if (_cc == null)
            {
                _cc = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();
            }
            return _cc;
        }
    }

    public InputManager im
    {
        get
        {
            if (_im == null)
            {
                _im = GetComponent<InputManager>();
            }
            return _im;
        }
    }

    /// <summary>
    /// Builds the scene in a fixed order: map first, since camera bounds and a continued object
    /// layout need mm.map; player spawn before terrain rendering, which reads the player's row;
    /// equipment, quest and UI next; objects last, after pathfinding is set up from the stage data.
    /// </summary>
    void Awake()
    {
        _mm = GetComponent<MapManager>();
        _op = GetComponent<ObjectPool>();
        _prm = GetComponent<PlayerManager>();
        _em = GetComponent<EnemyManager>();
        _om = GetComponent<ObjectManager>();
        _pum = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
        _cc = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();

        // A continued game takes seed and stage numbers from the save before anything reads them,
        // so MakeMap rebuilds the same map from the same seed.
        if (GameManager.Instance.isContinueGame)
        {
            GameManager.Instance.currentSeed = GameManager.Instance.saveData.seed;
            GameManager.Instance.currentStageNumber = GameManager.Instance.saveData.stageNumber;
            GameManager.Instance.nextBattleStageNumber = GameManager.Instance.saveData.nextStageNumber;
        }

        int currentStageNumber = GameManager.Instance.currentStageNumber;
        string currentSeed = GameManager.Instance.currentSeed;

        StageModel stageData = RepositoryManager.Instance.GetStageData(currentStageNumber);

        // 라이트 셋
        SetSunLight(stageData);

        currentStageData = stageData;

        mm.MakeMap(currentStageNumber, currentSeed);

        if (GameManager.Instance.isContinueGame)
        {
            // Replaces the freshly generated object layout with the saved one; SaveGame stores
            // mm.map.objects into this same field.
            mm.map.objects = GameManager.Instance.saveData.objects;
            GameManager.Instance.isPlayerRevived = GameManager.Instance.saveData.isRevived;
        }

        // Default spawn is column 4 on a row derived from the map height: with a height of 40 and
        // a sectorHeight of 8 the row is 40 - 9 = 31.
        MapNode playerMapNode = new MapNode(4, mm.map.height - (Map.sectorHeight + 1));
        if (GameManager.Instance.isContinueGame)
        {
            playerMapNode = GameManager.Instance.saveData.playerMapNode;
        }

        cc.SetCameraBounds(mm.map);
        // The camera is placed on the spawn node before the player object exists.
        cc.SetCameraPosition(playerMapNode);

        if (GameManager.Instance.isContinueGame)
        {
            GameManager.Instance.selectedCharacterId = GameManager.Instance.saveData.characterId;
        }
        // The character is read after the continue override, so a resumed game spawns the saved
        // character.
        CharacterModel characterData = RepositoryManager.Instance.GetCharacterData(GameManager.Instance.selectedCharacterId);
        prm.SpawnPlayer(playerMapNode, characterData);

        mm.RenderTerrains(prm.player.mapNode.y, stageData);
        prm.player.InitRendererArray();
        prm.SetDefaultHelmetToPlayer();

        // The death ring is shown only when the player has already been revived in this run.
        prm.player.deathRing.gameObject.SetActive(GameManager.Instance.isPlayerRevived);

        // Half the starting health is passed with integer division, so 6 gives 3 and 7 also gives
        // 3.
        pum.AddHeartToContainer(prm.player.startingHealth / 2);
        pum.UpdateHealthUI();

        // Continuing a saved run: the panels are shown without sliding in, and slots, quest,
        // health, equipment and score all come from the save.
        if (GameManager.Instance.isContinueGame)
        {
            pum.topPanelAnimator.SetTrigger("show");
            pum.bottomPanelAnimator.SetTrigger("show");

            prm.equipmentSlots = GameManager.Instance.saveData.equipmentSlots;
            prm.materialSlots = GameManager.Instance.saveData.materialSlots;
            prm.instantSlots = GameManager.Instance.saveData.instantSlots;

            // A save with no quest id falls back to the first quest in the list; questGoal is then
            // indexed by that id and throws KeyNotFoundException if the id is not in it.
            QuestManager.Instance.questId = GameManager.Instance.saveData.questId != null ? GameManager.Instance.saveData.questId : QuestManager.Instance.questList[0];
            QuestManager.Instance.questValue = GameManager.Instance.saveData.questValue;

            string questId = QuestManager.Instance.questId;
            int questValue = QuestManager.Instance.questValue;
            int questGoal = QuestManager.Instance.questGoal[QuestManager.Instance.questId];
            // The translated quest text is used as a format string whose first placeholder
            // receives the goal.
            string questTitle = string.Format(LanguageManager.Instance.GetTranslate($"quest_{questId}"), questGoal);
            pum.InitQuestPanel(questTitle, questValue, questGoal);

            pum.UpdateSlotUI();

            prm.player.startingHealth = GameManager.Instance.saveData.startingHealth;
            prm.player.health = GameManager.Instance.saveData.health;
            // Refreshed again because the saved health replaces the character default that the
            // first refresh showed.
            pum.UpdateHealthUI();

            // The weapon slot wins over the tool slot: the tool is equipped only when no weapon
            // is. The cast throws InvalidCastException if the weapon slot's item is not a
            // WeaponModel.
            if (prm.equipmentSlots[prm.weaponSlotIndex].itemType != ItemType.none)
            {
                prm.SetWeaponOrToolToPlayer(prm.equipmentSlots[prm.weaponSlotIndex].itemData);

                // 탄 수
                WeaponModel equipWeapon = (WeaponModel)prm.equipmentSlots[prm.weaponSlotIndex].itemData;
                // Bows, crossbows and shotguns start fully loaded: remainProjectile and the
                // capacity HUD both take the weapon's capacity, so a capacity of 3 starts at 3.
                if (equipWeapon.weaponType == WeaponType.bow || equipWeapon.weaponType == WeaponType.crossbow
                    || equipWeapon.weaponType == WeaponType.shotgun)
                {
                    prm.player.remainProjectile = equipWeapon.capacity;
                    prm.player.capacityHUD.SetCapacityHUDActive(true);
                    prm.player.capacityHUD.Init(equipWeapon.capacity);
                }
            }
            else if (prm.equipmentSlots[prm.toolSlotIndex].itemType != ItemType.none)
            {
                prm.SetWeaponOrToolToPlayer(prm.equipmentSlots[prm.toolSlotIndex].itemData);
            }

            if (prm.equipmentSlots[prm.armorSlotIndex].itemType != ItemType.none)
            {
                prm.SetArmorToPlayer(prm.equipmentSlots[prm.armorSlotIndex].itemData);
            }

            if (prm.equipmentSlots[prm.shieldSlotIndex].itemType != ItemType.none)
            {
                prm.SetShieldToPlayer(prm.equipmentSlots[prm.shieldSlotIndex].itemData);
            }

            if (prm.equipmentSlots[prm.helmetSlotIndex].itemType != ItemType.none)
            {
                prm.SetHelmetToPlayer(prm.equipmentSlots[prm.helmetSlotIndex].itemData);
            }

            // Called only after every slot has been applied, so it sees the final loadout.
            prm.UpdateAttackGrid();

            ScoreManager.Instance.scoreData = GameManager.Instance.saveData.scoreData;
        }
        else if (stageData.stageType == StageType.tutorial)
        {
            // Tutorial: fresh score, no equipment restored, no quest assigned and no stage history
            // recorded.
            pum.topPanelAnimator.SetTrigger("slidein");
            pum.bottomPanelAnimator.SetTrigger("slidein");

            prm.SetAttackGridActive(true);

            ScoreManager.Instance.ResetScore();
            pum.UpdateScoreUI(ScoreManager.Instance.GetScore());
        }
        else
        {
            // Town stages never record history. For other stages the stored value only rises:
            // entering a stage at difficulty 2 when its history is 1 stores 2, while a history of
            // 3 is left unchanged.
            if (stageData.stageType != StageType.town)
            {
                int gameDifficulty = (int)GameManager.Instance.GetGameDifficulty();

                // 그 단계에 진입한 적이 없으면 그 단계 히스토리를 저장
                if (gameDifficulty > RepositoryManager.Instance.GetStageHistory(stageData.stageNumber))
                {
                    RepositoryManager.Instance.SetStageHistory(stageData.stageNumber, gameDifficulty);
                }
            }


            if (GameManager.Instance.isStartStage)
            {
                // The flag is consumed here, so later stages of the same run take the snapshot
                // branch below.
                GameManager.Instance.isStartStage = false;
                GameManager.Instance.isPlayerRevived = false;

                ScoreManager.Instance.ResetScore();

                pum.topPanelAnimator.SetTrigger("slidein");
                pum.bottomPanelAnimator.SetTrigger("slidein");

                // A new run starts at the character's full hp, with startingHealth and health
                // equal.
                prm.player.startingHealth = prm.player.characterData.hp;
                prm.player.health = prm.player.startingHealth;
                pum.UpdateHealthUI();

                QuestManager.Instance.AssignNewQuest();
                string questId = QuestManager.Instance.questId;
                int questValue = QuestManager.Instance.questValue;
                int questGoal = QuestManager.Instance.questGoal[QuestManager.Instance.questId];
                string questTitle = string.Format(LanguageManager.Instance.GetTranslate($"quest_{questId}"), questGoal);
                pum.InitQuestPanel(questTitle, questValue, questGoal);

                // 캐릭터 선택에 따른 아이템 지급
                // 도구 추가
                if (!characterData.startToolId.Equals(string.Empty))
                {
                    ItemModel item = RepositoryManager.Instance.toolDictionary[characterData.startToolId];
                    prm.GiveItemToPlayer(item, RepositoryManager.Instance.GetItemStats(item.itemId).durability, 1);
                }

                // 캐릭터 선택에 따른 아이템 지급
                if (!characterData.startWeaponId.Equals(string.Empty))
                {
                    ItemModel item = RepositoryManager.Instance.weaponDictionary[characterData.startWeaponId];
                    prm.GiveItemToPlayer(item, RepositoryManager.Instance.GetItemStats(item.itemId).durability, 1);
                }

                // 캐릭터 선택에 따른 아이템 지급
                if (!characterData.startArmorId.Equals(string.Empty))
                {
                    ItemModel item = RepositoryManager.Instance.armorDictionary[characterData.startArmorId];
                    prm.GiveItemToPlayer(item, RepositoryManager.Instance.GetItemStats(item.itemId).durability, 1);
                }

                // 캐릭터 선택에 따른 아이템 지급
                if (!characterData.startShieldId.Equals(string.Empty))
                {
                    ItemModel item = RepositoryManager.Instance.shieldDictionary[characterData.startShieldId];
                    prm.GiveItemToPlayer(item, RepositoryManager.Instance.GetItemStats(item.itemId).durability, 1);
                }

                // 캐릭터 선택에 따른 아이템 지급
                if (!characterData.startHelmetId.Equals(string.Empty))
                {
                    ItemModel item = RepositoryManager.Instance.helmetDictionary[characterData.startHelmetId];
                    prm.GiveItemToPlayer(item, RepositoryManager.Instance.GetItemStats(item.itemId).durability, 1);
                }

                // Every new run also receives two health potions and two bombs, both given with
                // durability 0.
                ItemModel potionItem = RepositoryManager.Instance.potionDictionary["potion_hp"];
                ItemModel bombItem = RepositoryManager.Instance.bombDictionary["bomb"];
                prm.GiveItemToPlayer(potionItem, 0, 2);
                prm.GiveItemToPlayer(bombItem, 0, 2);

                prm.SetAttackGridActive(true);
            }
            else
            {
                // A stage change within a run: the quest carries over unchanged, and slots and
                // health come from the snapshot LoadPlayScene stored in GameManager just before
                // the scene reload.
                string questId = QuestManager.Instance.questId;
                int questValue = QuestManager.Instance.questValue;
                int questGoal = QuestManager.Instance.questGoal[QuestManager.Instance.questId];
                string questTitle = string.Format(LanguageManager.Instance.GetTranslate($"quest_{questId}"), questGoal);
                pum.InitQuestPanel(questTitle, questValue, questGoal);

                pum.topPanelAnimator.SetTrigger("show");
                pum.bottomPanelAnimator.SetTrigger("show");

                prm.equipmentSlots = GameManager.Instance.equipmentSlotsHistory;
                prm.materialSlots = GameManager.Instance.materialSlotsHistory;
                prm.instantSlots = GameManager.Instance.instantSlotsHistory;

                pum.UpdateSlotUI();

                prm.player.startingHealth = GameManager.Instance.playerStartingHealth;
                prm.player.health = GameManager.Instance.playerHealth;
                pum.UpdateHealthUI();

                // Same equip order as the continue branch: weapon before tool, then armor, shield
                // and helmet.
                if (prm.equipmentSlots[prm.weaponSlotIndex].itemType != ItemType.none)
                {
                    prm.SetWeaponOrToolToPlayer(prm.equipmentSlots[prm.weaponSlotIndex].itemData);

                    // 탄 수
                    WeaponModel equipWeapon = (WeaponModel)prm.equipmentSlots[prm.weaponSlotIndex].itemData;
                    if (equipWeapon.weaponType == WeaponType.bow || equipWeapon.weaponType == WeaponType.crossbow
                        || equipWeapon.weaponType == WeaponType.shotgun)
                    {
                        prm.player.remainProjectile = equipWeapon.capacity;
                        prm.player.capacityHUD.SetCapacityHUDActive(true);
                        prm.player.capacityHUD.Init(equipWeapon.capacity);
                    }
                }
                else if (prm.equipmentSlots[prm.toolSlotIndex].itemType != ItemType.none)
                {
                    prm.SetWeaponOrToolToPlayer(prm.equipmentSlots[prm.toolSlotIndex].itemData);
                }

                if (prm.equipmentSlots[prm.armorSlotIndex].itemType != ItemType.none)
                {
                    prm.SetArmorToPlayer(prm.equipmentSlots[prm.armorSlotIndex].itemData);
                }

                if (prm.equipmentSlots[prm.shieldSlotIndex].itemType != ItemType.none)
                {
                    prm.SetShieldToPlayer(prm.equipmentSlots[prm.shieldSlotIndex].itemData);
                }

                if (prm.equipmentSlots[prm.helmetSlotIndex].itemType != ItemType.none)
                {
                    prm.SetHelmetToPlayer(prm.equipmentSlots[prm.helmetSlotIndex].itemData);
                }

                prm.UpdateAttackGrid();
            }
        }

        // Runs for every branch, so the tutorial and town stages also show current score and
        // coins.
        pum.UpdateScoreUI(ScoreManager.Instance.GetScore());
        pum.UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
        mm.InitPathFinding(currentStageData);

        // A continued game spawns from the save; any other case spawns from the stage data.
        if (GameManager.Instance.isContinueGame)
        {
            mm.SpawnObjects(GameManager.Instance.saveData);
        }
        else
        {
            mm.SpawnObjects(currentStageData);
        }

        isGamePlaying = true;

        if (GameManager.Instance.isContinueGame)
        {
            // The continue flags are cleared only after setup, so every check above saw them and
            // the next scene load counts as an ordinary stage change.
            GameManager.Instance.isContinueGame = false;
            GameManager.Instance.isStartStage = false;
        }
    }

    void Update()
    {
        // Unity reports the Android back button as Escape. Each press closes whichever screen
        // playSceneState names, and from home it pauses only while the game is playing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (playSceneState == PlaySceneState.home)
                {
                    if (isGamePlaying)
                    {
                        PauseGame();
                    }
                }
                else if (playSceneState == PlaySceneState.pause)
                {
                    ResumeGame();
                }
                else if (playSceneState == PlaySceneState.craft)
                {
                    pum.craftPanel.CloseCraftPanel();
                }
                else if (playSceneState == PlaySceneState.item)
                {
                    pum.SetInfoPanelActive(false);
                }
            }
            else
            {
                if (playSceneState == PlaySceneState.home)
                {
                    if (isGamePlaying)
                    {
                        PauseGame();
                    }
                }
                else if (playSceneState == PlaySceneState.pause)
                {
                    ResumeGame();
                }
                else if (playSceneState == PlaySceneState.craft)
                {
                    pum.craftPanel.CloseCraftPanel();
                }
                else if (playSceneState == PlaySceneState.item)
                {
                    pum.SetInfoPanelActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Start runs after Awake, so currentStageData is already set here.
    /// </summary>
    private void Start()
    {
        MusicManager.Instance.SetTrack(currentStageData.actNumber);
        MusicManager.Instance.Play();

        // Normal and boss stages store their number under a per-difficulty key that is overwritten
        // on each entry: at difficulty 2 the key is "startstage2".
        if (currentStageData.stageType == StageType.normal || currentStageData.stageType == StageType.boss)
        {
            // 진입한 최 상단 스테이지 저장...
            int gameDifficulty = (int)GameManager.Instance.GetGameDifficulty();
            int stageNumber = GameManager.Instance.currentStageNumber;
            PlayerPrefs.SetInt(startStagePref + gameDifficulty.ToString(), stageNumber);
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// A theme missing from themeDictionary throws KeyNotFoundException.
    /// </summary>
    private void SetSunLight(StageModel stageData)
    {
        ThemeInfo themeInfo = RepositoryManager.Instance.themeDictionary[stageData.theme];

        sun.color = themeInfo.lightColor;
        sun.intensity = themeInfo.intensity;
    }

    /// <summary>
    /// Messages match only by exact, case-sensitive text, and anything unmatched is ignored.
    /// "clear" runs ClearStage at most once because ClearStage sets clearEvent.
    /// </summary>
    public void ProcessStageEvent(string message)
    {
        if (message.Equals("clear"))
        {
            if (!clearEvent)
                ClearStage();
        }
        else if (message.Equals("craft"))
        {
            pum.SetCraftButtonBlink();
        }
        else if (message.Equals("tutorialend"))
        {
            GameManager.Instance.SetTutorialStatus(1);
        }
        else if (message.Equals("tap"))
        {
            pum.helpAnimator.SetTrigger("tap");
        }
        else if (message.Equals("swiperight"))
        {
            pum.helpAnimator.SetTrigger("swiperight");
        }
        else if (message.Equals("swipeleft"))
        {
            pum.helpAnimator.SetTrigger("swipeleft");
        }
    }

    /// <summary>
    /// Chooses the next stage and fades out, then LoadPlayScene reloads the scene a second later. A
    /// normal or boss clear moves to the stage stored under the negated act number of the next
    /// battle stage and remembers that battle stage; a town or tutorial clear then moves on to the
    /// remembered one. Example: next stage 7 in act 2 sets currentStageNumber to -2 and
    /// nextBattleStageNumber to 7, and clearing stage -2 then sets currentStageNumber to 7.
    /// </summary>
    void ClearStage()
    {
        Debug.Log("PM.ClearStage()");
        SoundManager.Instance.ResetParam();

        StageModel currentStage = RepositoryManager.Instance.stageDictionary[GameManager.Instance.currentStageNumber];
        // Set before branching, so a repeated "clear" message during the fade is ignored.
        clearEvent = true;

        if (currentStage.stageType == StageType.normal || currentStage.stageType == StageType.boss)
        {
            // map 클리어
            QuestManager.Instance.AddQuestValue("stage");

            int nextStageNumber = currentStageData.nextStageNumber;

            // A next stage number of 0 ends the run: ClearGame runs, and the return skips the
            // delayed reload, so the player stays in the cleared scene.
            if (nextStageNumber != 0)
            {
                StageModel nextStage = RepositoryManager.Instance.stageDictionary[nextStageNumber];
                GameManager.Instance.currentStageNumber = -nextStage.actNumber;
                GameManager.Instance.nextBattleStageNumber = nextStageNumber;

                StageModel stageData = RepositoryManager.Instance.stageDictionary[-nextStage.actNumber];
                ThemeInfo themeInfo = RepositoryManager.Instance.themeDictionary[stageData.theme];
                // The fade takes the theme colour of the stage being entered, not of the one just
                // cleared.
                pum.SetTriggerFader("fadeout", themeInfo.themeColor);
            }
            else
            {
                GameManager.Instance.isTownStage = true;
                ClearGame();
                return;
            }

            GameManager.Instance.isTownStage = true;
        }
        else if (currentStage.stageType == StageType.town || currentStage.stageType == StageType.tutorial)
        {
            int nextStageNumber = GameManager.Instance.nextBattleStageNumber;
            GameManager.Instance.currentStageNumber = nextStageNumber;
            GameManager.Instance.nextBattleStageNumber = -99; // 초기화

            StageModel stageData = RepositoryManager.Instance.stageDictionary[nextStageNumber];
            ThemeInfo themeInfo = RepositoryManager.Instance.themeDictionary[stageData.theme];
            pum.SetTriggerFader("fadeout", themeInfo.themeColor);
            GameManager.Instance.isTownStage = false;
        }

        // Invoke counts scaled time, so the reload waits while Time.timeScale is 0.
        Invoke("LoadPlayScene", 1f);
    }

    /// <summary>
    /// Snapshots health and slots into GameManager before reloading; the next Awake reads them back
    /// in its stage-change branch.
    /// </summary>
    void LoadPlayScene()
    {
        GameManager.Instance.playerHealth = prm.player.health;
        GameManager.Instance.playerStartingHealth = prm.player.startingHealth;
        GameManager.Instance.equipmentSlotsHistory = prm.equipmentSlots;
        GameManager.Instance.materialSlotsHistory = prm.materialSlots;
        GameManager.Instance.instantSlotsHistory = prm.instantSlots;

        GameManager.Instance.LoadPlayScene();
    }

    /// <summary>
    /// Continuing after death is handled by the player and camera managers; this only forwards the
    /// call, player first.
    /// </summary>
    public void ContinueGame()
    {
        prm.ContinueGame();
        cc.ContinueGame();
    }

    public void PauseGame()
    {
        // Set before the guard, so a repeated call still marks the pause screen but does not
        // replay the animations.
        playSceneState = PlaySceneState.pause;

        if (isPaused)
            return;

        isGamePlaying = false;

        isPaused = true;
        // Time is frozen here; ResumeGame restores it, and GiveUpGame sets timeScale back to 1
        // before leaving.
        Time.timeScale = 0;

        pum.topPanelAnimator.SetTrigger("slideout");
        pum.bottomPanelAnimator.SetTrigger("slideout");

        pum.pauseAnimator.SetTrigger("fadein");
    }

    /// <summary>
    /// Has no guard: calling it while not paused still sets timeScale to 1 and plays the slide-in
    /// and fade-out triggers.
    /// </summary>
    public void ResumeGame()
    {
        playSceneState = PlaySceneState.home;
        isPaused = false;
        isGamePlaying = true;
        Time.timeScale = 1;
        pum.topPanelAnimator.SetTrigger("slidein");
        pum.bottomPanelAnimator.SetTrigger("slidein");

        pum.pauseAnimator.SetTrigger("fadeout");
    }

    /// <summary>
    /// The save is removed first, so a lost run cannot be continued. Random.Range with integers
    /// excludes its maximum, giving an index from 0 to Length - 1; with an empty array the index 0
    /// is out of range.
    /// </summary>
    public void GameOver()
    {
        Debug.Log("PM.GameOver()");

        if (!gameOverExecuted)
        {
            SaveManager.Instance.RemoveSave();

            gameOverExecuted = true;

            SoundManager.Instance.Play("gameover");
            prm.player.animator.SetTrigger("dead");
            cc.GameOver();
            int randomIndex = UnityEngine.Random.Range(0, tombStones.Length);
            Instantiate(tombStones[randomIndex], mm.GetPositionFromMapNode(prm.player.mapNode), Quaternion.identity);
        }
    }

    public void ClearGame()
    {
        Debug.Log("PM.ClearGame()");

        // A cleared run ends as a lost one does: it cannot be continued.
        SaveManager.Instance.RemoveSave();

        // Reached from ClearStage when the cleared stage has no next stage.
        GameDifficulty difficulty = GameManager.Instance.GetGameDifficulty();
        // Normal and nightmare raise the history stored under stage 1 to 2 and 3; hell only
        // reports its achievement.
        if (difficulty == GameDifficulty.normal)
        {
            GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_NORMAL_CLEAR", 100);
            int normalHistory = RepositoryManager.Instance.GetStageHistory(1);

            if (normalHistory < 2)
            {
                RepositoryManager.Instance.SetStageHistory(1, 2);
            }
        }
        else if (difficulty == GameDifficulty.nightmare)
        {
            GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_DIFFICULT_CLEAR", 100);

            int difficultHistory = RepositoryManager.Instance.GetStageHistory(1);

            if (difficultHistory < 3)
            {
                RepositoryManager.Instance.SetStageHistory(1, 3);
            }
        }
        else if (difficulty == GameDifficulty.hell)
        {
            GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_HARDEST_CLEAR", 100);
        }

        isStageCleared = true;

        pum.ClearGame();

        // Camera clamping is switched off once the game is cleared.
        cc.clamp = false;

        // The statue appears on the player's current map node.
        Instantiate(statue, mm.GetPositionFromMapNode(prm.player.mapNode), Quaternion.identity);
    }


    public void GiveUpGame()
    {
        Debug.Log("PM.GiveUpRun()");

        // Restored first because the run can be given up from the pause screen, where timeScale is
        // 0 and the one-second Invoke in LoadMainScene would otherwise wait.
        Time.timeScale = 1;
        LoadMainScene();
    }


    public void EndRun()
    {
        Debug.Log("PM.EndRun");
        // Unlike GiveUpGame, this leaves Time.timeScale as it is.
        LoadMainScene();
    }

    /// <summary>
    /// Resets the stage number to 1 for the next run, fades the overlay, and leaves the scene a
    /// second later through LoadMainSceneCo, which Invoke calls by name.
    /// </summary>
    public void LoadMainScene()
    {
        Debug.Log("PM.LoadMainScene");
        GameManager.Instance.currentStageNumber = 1;
        pum.SetTriggerOverlayFader("fadeout", new Color(0.57f, 0.8f, 0.24f, 0)); // 타이틀 배경 RGB 값
        Invoke("LoadMainSceneCo", 1f);
    }

    public void LoadMainSceneCo()
    {
        GameManager.Instance.LoadMainScene();
    }

    /// <summary>
    /// Adds to the score first, then refreshes the UI with the new total.
    /// </summary>
    public void AddScore(int value, ScoreType scoreType)
    {
        ScoreManager.Instance.AddScore(value, scoreType);
        pum.UpdateScoreUI(ScoreManager.Instance.GetScore());
    }

    public int GetReviveCost()
    {
        // Fixed at 100 whatever the stage, difficulty or number of revives.
        return 100;
    }

    /// <summary>
    /// Builds a SaveData from the current run and hands it to SaveManager; tutorial stages are
    /// never saved. Awake reads this data back when GameManager.isContinueGame is set.
    /// </summary>
    public void SaveGame()
    {
        StageModel stageData = RepositoryManager.Instance.stageDictionary[GameManager.Instance.currentStageNumber];

        if (stageData.stageType == StageType.tutorial)
            return;

        SaveData saveData = new SaveData();

        // 기본 정보
        saveData.seed = GameManager.Instance.currentSeed;
        saveData.gameDifficulty = GameManager.Instance.GetGameDifficulty();
        saveData.stageNumber = GameManager.Instance.currentStageNumber;
        saveData.nextStageNumber = GameManager.Instance.nextBattleStageNumber;
        saveData.characterId = GameManager.Instance.selectedCharacterId;
        saveData.startingHealth = prm.player.startingHealth;
        saveData.health = prm.player.health;
        saveData.isRevived = GameManager.Instance.isPlayerRevived;
        saveData.playerMapNode = prm.player.mapNode;
        saveData.equipmentSlots = prm.equipmentSlots;
        saveData.materialSlots = prm.materialSlots;
        saveData.instantSlots = prm.instantSlots;
        saveData.questId = QuestManager.Instance.questId;
        saveData.questValue = QuestManager.Instance.questValue;

        // 스폰된 정보
        List<SaveEnemyData> enemyData = new List<SaveEnemyData>();

        // Each spawned enemy is stored with its map node, facing, enemy id, current health and
        // boss flag.
        foreach (Enemy enemy in em.spawnedEnemyList)
        {
            enemyData.Add(new SaveEnemyData(enemy.mapNode, enemy.direction, enemy.data.enemyId, enemy.health, enemy.isBoss));
        }

        saveData.enemyData = enemyData;

        // Spawned objects are keyed by map x, then y, with a list of objects per cell.
        List<int> doorInstance = new List<int>();
        List<SaveObjectData> objectData = new List<SaveObjectData>();
        foreach (int targetMapNodeX in om.spawnedObjectDic.Keys)
        {
            foreach (int targetMapNodeY in om.spawnedObjectDic[targetMapNodeX].Keys)
            {
                List<GameObject> targetObjectList = om.spawnedObjectDic[targetMapNodeX][targetMapNodeY];
                foreach (GameObject targetObject in targetObjectList)
                {
                    // Classification runs in order and the first match wins: field items, then
                    // each FieldThing kind in turn, then a plain FieldThing. Objects with neither
                    // component are not saved.
                    Entity entity = targetObject.GetComponent<Entity>();

                    if (targetObject.GetComponent<FieldItem>() != null)
                    {
                        FieldItem fieldItem = targetObject.GetComponent<FieldItem>();

                        if (!fieldItem.isCraftItem)
                        {
                            // SaveObjectData fields as filled here: a flag for NPC or shrine
                            // interaction or an open door, a value for durability or health, a
                            // quantity, a trap delay, and two strings for contents, titles or
                            // messages. Craft items differ from other field items only in their
                            // MapObjectType.
                            objectData.Add(new SaveObjectData(MapObjectType.item, entity.mapNode, entity.direction, fieldItem.itemId, false,
                                fieldItem.durability, fieldItem.quantity, 0, string.Empty, string.Empty));
                        }
                        else
                        {
                            objectData.Add(new SaveObjectData(MapObjectType.craft, entity.mapNode, entity.direction, fieldItem.itemId, false,
                                fieldItem.durability, fieldItem.quantity, 0, string.Empty, string.Empty));
                        }
                    }
                    else if (targetObject.GetComponent<FieldThing>() != null)
                    {
                        FieldThing fieldThing = targetObject.GetComponent<FieldThing>();

                        if (targetObject.GetComponent<Chest>() != null)
                        {
                            Chest chest = targetObject.GetComponent<Chest>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, false, 0, 0, 0, chest.contents, string.Empty));
                        }
                        else if (targetObject.GetComponent<Box>() != null)
                        {
                            Box box = targetObject.GetComponent<Box>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, false, 0, 0, 0, box.contents, string.Empty));
                        }
                        else if (targetObject.GetComponent<Zentabex.Tree>() != null)
                        {
                            Zentabex.Tree tree = targetObject.GetComponent<Zentabex.Tree>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, false, tree.health, 0, 0, tree.contents, string.Empty));
                        }
                        else if (targetObject.GetComponent<Rock>() != null)
                        {
                            Rock rock = targetObject.GetComponent<Rock>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, false, rock.health, 0, 0, rock.contents, string.Empty));
                        }
                        else if (targetObject.GetComponent<Sign>() != null)
                        {
                            Sign sign = targetObject.GetComponent<Sign>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, false, 0, 0, 0, sign.title, sign.message));
                        }
                        else if (targetObject.GetComponent<NPC>() != null)
                        {
                            NPC npc = targetObject.GetComponent<NPC>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, npc.isInteracted, 0, 0, 0, string.Empty, npc.message));
                        }
                        else if (targetObject.GetComponent<Door>() != null)
                        {
                            // The same door object can be met more than once in the walk;
                            // doorInstance keeps the instance IDs already written, so each door is
                            // saved once.
                            bool isAlreadyAdded = false;
                            foreach (int instanceId in doorInstance)
                            {
                                if (instanceId == targetObject.GetInstanceID())
                                {
                                    isAlreadyAdded = true;
                                    continue;
                                }
                            }

                            if (isAlreadyAdded)
                                continue;

                            Door door = targetObject.GetComponent<Door>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, door.isOpen, 0, 0, 0, string.Empty, string.Empty));
                            doorInstance.Add(targetObject.GetInstanceID());
                            Debug.Log("door instance is saved : " + targetObject.GetInstanceID());
                        }
                        else if (targetObject.GetComponent<Trap>() != null)
                        {
                            Trap trap = targetObject.GetComponent<Trap>();
                            // Traps and stage events are saved as standable; every other
                            // FieldThing kind is nonstandable.
                            objectData.Add(new SaveObjectData(MapObjectType.standable, entity.mapNode, entity.direction, fieldThing.thingId, false, 0, 0, trap.delay, string.Empty, string.Empty));
                        }
                        else if (targetObject.GetComponent<StageEvent>() != null)
                        {
                            StageEvent stageEvent = targetObject.GetComponent<StageEvent>();
                            objectData.Add(new SaveObjectData(MapObjectType.standable, entity.mapNode, entity.direction, fieldThing.thingId, false, 0, 0, 0, stageEvent.message, string.Empty));
                        }
                        else if (targetObject.GetComponent<Shrine>() != null)
                        {
                            Shrine shrine = targetObject.GetComponent<Shrine>();
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, shrine.isInteracted, 0, 0, 0, string.Empty, string.Empty));
                        }
                        else
                        {
                            // Any other FieldThing keeps only its id, map node and facing.
                            objectData.Add(new SaveObjectData(MapObjectType.nonstandable, entity.mapNode, entity.direction, fieldThing.thingId, false, 0, 0, 0, string.Empty, string.Empty));
                        }
                    }
                }
            }
        }

        saveData.objectData = objectData;

        // The map's object layout is saved as well; Awake assigns it back to mm.map.objects.
        saveData.objects = mm.map.objects;
        saveData.scoreData = ScoreManager.Instance.scoreData;

        SaveManager.Instance.Save(saveData);
    }

    /// <summary>
    /// Only Android and iPhone pause on focus loss, and only while playing with no ad running;
    /// regaining focus does not resume, so the pause screen stays up.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        // 모바일에서만 작동
        if (isAdRunning == false && isGamePlaying == true)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (hasFocus == false)
                {
                    PauseGame();
                }
            }
        }
    }
}
