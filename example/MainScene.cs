// The "main" scene (the main menu): ScoreManager, MainManager and MainUIManager with their tags, the
// home screen, the settings, character, stage, bestiary, upgrade and rebirth panels, and the list
// entries the panels instantiate (stage buttons, character slots, enemy buttons, upgrade rows).
// Buttons are named after the game's fields (click startButton, click StageButton, ...); list
// entries after their data: stage_1, character_marco, enemy_slime, upgrade_dagger; language and
// control choices language_korean, control_dpad. A panel's content shows and hides through its
// animator's fade or slide triggers (PanelClip), so `buttons` lists what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zentabex;
using Object = UnityEngine.Object;

/// <summary>Stand-in for the menu's fade and slide animation clips: the animator's clip events show or hide a panel's content.</summary>
public class PanelClip : MonoBehaviour
{
    /// <summary>
    /// The object that Show and Hide switch on and off; Clip fills it with a panel's content.
    /// </summary>
    public GameObject content;

    /// <summary>
    /// Found by its name as the show trigger's clip event, so renaming it breaks the link made in
    /// Clip.
    /// </summary>
    void Show()
    {
        content.SetActive(true);
    }

    /// <summary>
    /// Found by its name as the hide trigger's clip event, also set up in Clip.
    /// </summary>
    void Hide()
    {
        content.SetActive(false);
    }
}

/// <summary>Names a list entry after its data once the game has set it up (host only, so `click NAME` reaches it).</summary>
public class NameFrom : MonoBehaviour
{
    /// <summary>
    /// Works out the name from the object's own components; Named sets it on each list prefab.
    /// </summary>
    public Func<GameObject, string> nameOf;

    /// <summary>
    /// Start runs after the code that instantiated the entry has filled in its data, so the name
    /// reflects that data: a StageButton whose stageNumber is 3 becomes stage_3.
    /// </summary>
    void Start()
    {
        gameObject.name = nameOf(gameObject);
    }
}

public static partial class Scenes
{
    /// <summary>
    /// The partial Scenes class calls this; the work goes to MainScene, whose helpers stay out of
    /// the other scene classes.
    /// </summary>
    public static void RegisterMain()
    {
        MainScene.Register();
    }
}

/// <summary>Builds the main scene and its list prefabs (its own class, so its helpers do not meet the other scene files').</summary>
static class MainScene
{
    /// <summary>
    /// While true, Child makes prefab assets through EngineHost.CreatePrefab instead of scene
    /// objects; MakeMenuPrefabs sets it only around prefab building.
    /// </summary>
    static bool buildingPrefab;
    /// <summary>
    /// Built once at registration and handed to the panels each time the main scene is built; the
    /// panels instantiate copies of them.
    /// </summary>
    static StageButton stageButtonPrefab;
    static CharacterSlotScript characterSlotPrefab;
    static EnemyButton enemyButtonPrefab;
    static Button upgradeItemPrefab;
    static GameObject questionPrefab;

    /// <summary>
    /// The prefabs are made before the scene is registered because BuildMain hands them to the
    /// panels.
    /// </summary>
    public static void Register()
    {
        MakeMenuPrefabs();
        EngineHost.RegisterScene("main", BuildMain);
    }

    #region Building helpers

    /// <summary>
    /// With a null parent this makes a root object; SetParent with false keeps the new object's
    /// local position instead of its world position.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        if (buildingPrefab)
            return EngineHost.CreatePrefab(name, parent);
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Every call makes a new child object holding one component T.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Child(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The image exists but starts disabled until game code turns it on; LookMain checks this
    /// enabled flag on the equipment item images.
    /// </summary>
    static Image Hidden(string name, Transform parent)
    {
        Image image = Add<Image>(name, parent);
        image.enabled = false;
        return image;
    }

    /// <summary>A text whose LanguageComponent shows the translation of key.</summary>
    static Text Label(string key, Transform parent, string name = "label")
    {
        // The object is named "label" unless a name is given, so a button made with a key has a
        // child called label.
        Text text = Add<Text>(name, parent);
        LanguageComponent language = text.gameObject.AddComponent<LanguageComponent>();
        language.target = text;
        language.key = key;
        return text;
    }

    /// <summary>
    /// With no key the button gets no text child, and the caller adds its own text or leaves it
    /// bare.
    /// </summary>
    static Button MakeButton(string name, Transform parent, string key = null)
    {
        Button button = Add<Button>(name, parent);
        if (key != null)
            Label(key, button.transform);
        return button;
    }

    /// <summary>A panel's content, hidden at first, and the animator whose triggers show and hide it.</summary>
    static Animator Clip(string name, Transform parent, GameObject content, string show, string hide)
    {
        // The animator gets its own object, never the content or a child of it, so the Hide event
        // that switches off the content leaves the animator active.
        GameObject go = Child(name, parent);
        go.AddComponent<PanelClip>().content = content;
        Animator animator = go.AddComponent<Animator>();
        // Both events sit at time 0, so the content appears or disappears as soon as the trigger's
        // clip starts: "fadein" calls PanelClip.Show.
        animator.AddClipEvent(show, 0, "Show");
        animator.AddClipEvent(hide, 0, "Hide");
        return animator;
    }

    static GameObject Content(Transform panel)
    {
        // Starts inactive, so a panel shows nothing until its show trigger fires.
        GameObject content = Child("content", panel);
        content.SetActive(false);
        return content;
    }

    /// <summary>Weapon, tool, armor, shield and helmet slots.</summary>
    static CharacterEquipSlot[] EquipSlots(Transform parent)
    {
        // The returned array keeps this order: weapon, tool, armor, shield, helmet.
        return new[] { "weaponSlot", "toolSlot", "armorSlot", "shieldSlot", "helmetSlot" }.Select(name =>
        {
            CharacterEquipSlot slot = Add<CharacterEquipSlot>(name, parent);
            // Each slot has a mask image, an item image that starts disabled, and a level panel
            // with its text that starts inactive.
            slot.maskImage = Add<Image>("maskImage", slot.transform);
            slot.itemImage = Hidden("itemImage", slot.transform);
            slot.itemLevelPanel = Child("itemLevelPanel", slot.transform);
            slot.itemLevelText = Add<Text>("itemLevelText", slot.itemLevelPanel.transform);
            slot.itemLevelPanel.SetActive(false);
            return slot;
        }).ToArray();
    }

    /// <summary>
    /// Put on the prefab so every instance renames itself in its own Start.
    /// </summary>
    static NameFrom Named(GameObject go, Func<GameObject, string> nameOf)
    {
        NameFrom naming = go.AddComponent<NameFrom>();
        naming.nameOf = nameOf;
        return naming;
    }

    #endregion

    /// <summary>The entries the panels instantiate; StageButton.Init only turns its images on, so they start off.</summary>
    static void MakeMenuPrefabs()
    {
        // Everything below, including the calls that Add, Hidden and Named make, builds prefab
        // assets until the flag is cleared at the end.
        buildingPrefab = true;

        // A null parent makes each list entry a root prefab.
        GameObject stage = Child("StageButton", null);
        stageButtonPrefab = stage.AddComponent<StageButton>();
        stageButtonPrefab.button = stage.AddComponent<Button>();
        stageButtonPrefab.stageNumberText = Add<Text>("stageNumberText", stage.transform);
        stageButtonPrefab.crownImage = Hidden("crownImage", stage.transform);
        stageButtonPrefab.lockImage = Hidden("lockImage", stage.transform);
        stageButtonPrefab.borderImage = Hidden("borderImage", stage.transform);
        // An instance whose stageNumber is 12 becomes stage_12.
        Named(stage, go => "stage_" + go.GetComponent<StageButton>().stageNumber);
        // Each prefab is finished only after all of its children and components, NameFrom
        // included, have been added.
        EngineHost.FinishPrefab(stage);

        GameObject slot = Child("CharacterSlot", null);
        characterSlotPrefab = slot.AddComponent<CharacterSlotScript>();
        characterSlotPrefab.button = slot.AddComponent<Button>();
        // slotImage is the Button's own image rather than a separate child.
        characterSlotPrefab.slotImage = characterSlotPrefab.button.image;
        characterSlotPrefab.characterImage = Hidden("characterImage", slot.transform);
        characterSlotPrefab.normalColor = Color.white;
        characterSlotPrefab.focusedColor = Color.yellow;
        // An instance whose characterData.characterId is marco becomes character_marco.
        Named(slot, go => "character_" + go.GetComponent<CharacterSlotScript>().characterData.characterId);
        EngineHost.FinishPrefab(slot);

        GameObject enemy = Child("EnemyButton", null);
        enemyButtonPrefab = enemy.AddComponent<EnemyButton>();
        enemyButtonPrefab.button = enemy.AddComponent<Button>();
        enemyButtonPrefab.enemyNameText = Add<Text>("enemyNameText", enemy.transform);
        // Three star images, star1 to star3, all starting hidden.
        enemyButtonPrefab.starImages = Enumerable.Range(1, 3).Select(i => Hidden("star" + i, enemy.transform)).ToArray();
        Named(enemy, go => "enemy_" + go.GetComponent<EnemyButton>().enemyData.enemyId);
        EngineHost.FinishPrefab(enemy);

        // An upgrade row is a bare Button with one Text child named label.
        upgradeItemPrefab = Add<Button>("ItemButton", null);
        Add<Text>("label", upgradeItemPrefab.transform);
        EngineHost.FinishPrefab(upgradeItemPrefab.gameObject);

        // An empty prefab with no components, handed to the enemy panel.
        questionPrefab = Child("Question", null);
        EngineHost.FinishPrefab(questionPrefab);

        // Cleared before any scene is built, so BuildMain's Child calls make ordinary scene
        // objects.
        buildingPrefab = false;
    }

    static void BuildMain()
    {
        // Set each time the main scene is built, so look adds LookMain's lines.
        Host.ExtraLook = LookMain;

        // before MainUIManager, whose Awake reads the best score
        new GameObject("ScoreManager").AddComponent<ScoreManager>();

        GameObject mainManager = new GameObject("MainManager");
        // Each manager sits on its own root object, which carries its tag.
        mainManager.tag = "MainManager";
        mainManager.AddComponent<MainManager>();

        GameObject uiObject = new GameObject("MainUIManager");
        uiObject.tag = "MainUIManager";
        MainUIManager mum = uiObject.AddComponent<MainUIManager>();
        Transform ui = uiObject.transform;

        // top bar, always shown
        Label("ui_coin", ui, "coinLabel");
        mum.coinText = Add<Text>("coinText", ui);
        Label("ui_best", ui, "bestLabel");
        mum.scoreLabel = Add<Text>("scoreLabel", ui);

        // Each builder fills its own fields on mum; the home screen comes first, then the settings
        // and the panels.
        BuildHome(mum, ui);
        BuildSettings(mum, ui);
        BuildCharacterPanel(mum, ui);
        BuildStagePanel(mum, ui);
        BuildEnemyPanel(mum, ui);
        BuildUpgradePanel(mum, ui);
        BuildRebirthPanel(mum, ui);
    }

    static void BuildHome(MainUIManager mum, Transform ui)
    {
        // The home screen starts active, unlike the settings panel; its animator slides it with
        // slidein and slideout.
        GameObject home = Child("tapToPlayPanel", ui);
        mum.tapToPlayPanel = home.transform;
        mum.tapToPlayAnimator = Clip("tapToPlayAnimator", ui, home, "slidein", "slideout");
        Transform t = home.transform;

        Label("ui_taptoplay", t);
        mum.startButton = MakeButton("startButton", t, "ui_start");
        // The continue button and the saved stage number are children of continuePanel, so hiding
        // that panel hides both.
        mum.continuePanel = Child("continuePanel", t);
        mum.continueButton = MakeButton("continueButton", mum.continuePanel.transform, "ui_continue");
        mum.saveStageNumberText = Add<Text>("saveStageNumberText", mum.continuePanel.transform);

        mum.characterImage = Add<Image>("characterImage", t);
        mum.characterEquipSlot = EquipSlots(t);
        mum.characterSelect = MakeButton("characterSelect", t, "ui_character");

        // the start-stage button: its difficulty shows as the sprite's name in look
        mum.StageButton = MakeButton("StageButton", t);
        // The stage number and the difficulty image are children of StageButton, which is why
        // LookMain checks whether StageButton is active before reporting the difficulty.
        mum.stageNumberText = Add<Text>("stageNumberText", mum.StageButton.transform);
        mum.gameDifficultyImage = Add<Image>("gameDifficultyImage", mum.StageButton.transform);
        // The sprites are loaded from Resources by name, and LookMain reports the current sprite's
        // name, as in "difficulty: hell".
        mum.normalSprite = Resources.Load<Sprite>("normal");
        mum.nightmareSprite = Resources.Load<Sprite>("nightmare");
        mum.hellSprite = Resources.Load<Sprite>("hell");

        mum.upgradePanelButton = MakeButton("upgradePanelButton", t, "ui_upgrade");
        mum.coinWithAdButton = MakeButton("coinWithAdButton", t);
        // A fixed text, not a translation key.
        Add<Text>("label", mum.coinWithAdButton.transform).text = "+100";
        mum.enemyButton = MakeButton("enemyButton", t, "ui_monster");
        mum.settingButton = MakeButton("settingButton", t, "ui_setting");
        mum.zentabexRebirthButton = MakeButton("zentabexRebirthButton", t, "ui_rebirth");
        mum.leaderBoardButton = MakeButton("leaderBoardButton", t, "ui_leaderboard");
        mum.achievementButton = MakeButton("achievementButton", t, "ui_achievement");

        // start items, shown once UpgradePanelScript calls UpdateStartItem; nothing in code
        // listens to getBetterItemButton, so it stays hidden
        Transform items = Child("startItems", t).transform;
        mum.startWeaponLevel = Add<Text>("startWeaponLevel", items);
        mum.startToolLevel = Add<Text>("startToolLevel", items);
        mum.startPotionQuantity = Add<Text>("startPotionQuantity", items);
        mum.startBombQuantity = Add<Text>("startBombQuantity", items);
        mum.getBetterItemButton = MakeButton("getBetterItemButton", items);
        mum.getBetterItemButton.gameObject.SetActive(false);
    }

    static void BuildSettings(MainUIManager mum, Transform ui)
    {
        GameObject panel = Child("settingPanel", ui);
        // Here the panel itself is the clip's content, so fadein activates the whole settings
        // panel; the other panels keep a separate content child.
        panel.SetActive(false);
        mum.settingPanel = panel.transform;
        mum.settingPanelAnimator = Clip("settingPanelAnimator", ui, panel, "fadein", "fadeout");
        Transform t = panel.transform;

        Label("ui_setting", t, "title");
        mum.settingBackButton = MakeButton("settingBackButton", t, "ui_back");

        // The main settings list stays active inside the panel, while the language, control and
        // credit sub-panels below start inactive.
        Transform main = Child("settingMainPanel", t).transform;
        mum.settingMainPanel = main;
        mum.languageButton = MakeButton("languageButton", main, "ui_language");
        mum.qualityButton = MakeButton("qualityButton", main, "ui_quality");
        // These labels start on the keys given here (ui_quality_status_high, ui_on,
        // ui_control_swipe1, ui_off, ui_phone).
        mum.qualityLabel = Label("ui_quality_status_high", mum.qualityButton.transform, "qualityLabel");
        // The music button gets no label.
        mum.musicButton = MakeButton("musicButton", main);
        mum.sfxButton = MakeButton("sfxButton", main, "ui_audio");
        mum.audioLabel = Label("ui_on", mum.sfxButton.transform, "audioLabel");
        mum.controlButton = MakeButton("controlButton", main, "ui_control");
        mum.controlLabel = Label("ui_control_swipe1", mum.controlButton.transform, "controlLabel");
        mum.paddingButton = MakeButton("paddingButton", main, "ui_padding");
        mum.paddingLabel = Label("ui_off", mum.paddingButton.transform, "paddingLabel");
        mum.uiTypeButton = MakeButton("uiTypeButton", main, "ui_uitype");
        mum.uiTypeLabel = Label("ui_phone", mum.uiTypeButton.transform, "uiTypeLabel");
        mum.tutorialButton = MakeButton("tutorialButton", main, "ui_tutorial");
        mum.creditButton = MakeButton("creditButton", main, "ui_credit");

        GameObject language = Child("settingLanguagePanel", t);
        language.SetActive(false);
        mum.settingLanguagePanel = language.transform;
        // Indexed by (int)type below, so each LanguageType value cast to int must fall between 0
        // and 3.
        string[] names = { "English", "한국어", "日本語", "中文" };
        // One button for each LanguageType value, named language_ followed by the value, in
        // Enum.GetValues order.
        mum.langButtons = Enum.GetValues<LanguageType>().Select(type =>
        {
            LanguageButton b = Add<LanguageButton>("language_" + type, language.transform);
            b.button = b.gameObject.AddComponent<Button>();
            b.languageType = type;
            b.borderImage = Hidden("borderImage", b.transform);
            Add<Text>("label", b.transform).text = names[(int)type];
            return b;
        }).ToArray();

        GameObject control = Child("settingControlPanel", t);
        control.SetActive(false);
        mum.settingControlPanel = control.transform;
        // Three control buttons in this fixed order, named control_ followed by the type; each
        // label key is ui_control_ followed by the type, as in ui_control_dpad.
        mum.controlButtons = new[] { ControlType.swipe1, ControlType.swipe2, ControlType.dpad }.Select(type =>
        {
            ControlButton b = Add<ControlButton>("control_" + type, control.transform);
            b.button = b.gameObject.AddComponent<Button>();
            b.controlType = type;
            b.borderImage = Hidden("borderImage", b.transform);
            Label("ui_control_" + type, b.transform);
            return b;
        }).ToArray();

        GameObject credit = Child("settingCreditPanel", t);
        credit.SetActive(false);
        mum.settingCreditPanel = credit.transform;
        Label("ui_credit", credit.transform, "title");
        mum.versionText = Add<Text>("versionText", credit.transform);
        // The credit panel's two link buttons get no labels.
        mum.telsatroTwitterButton = MakeButton("telsatroTwitterButton", credit.transform);
        mum.telsatroMailButton = MakeButton("telsatroMailButton", credit.transform);
    }

    static void BuildCharacterPanel(MainUIManager mum, Transform ui)
    {
        // The panel component sits on a root that stays active; only its content child is faded in
        // and out.
        CharacterPanelScript panel = Add<CharacterPanelScript>("CharacterPanel", ui);
        mum.characterPanel = panel;
        GameObject content = Content(panel.transform);
        panel.animator = Clip("animator", panel.transform, content, "fadein", "fadeout");
        Transform t = content.transform;

        Label("ui_character", t, "title");
        panel.characterContainer = Child("characterContainer", t).transform;
        // The slot prefab is handed over as its Transform.
        panel.characterSlotPrefab = characterSlotPrefab.transform;
        panel.characterWrapper = Child("characterWrapper", t).transform;
        panel.characterNameText = Add<Text>("characterNameText", t);
        Label("ui_hp", t, "hpLabel");
        panel.characterHpText = Add<Text>("characterHpText", t);
        Label("ui_attack", t, "attackLabel");
        panel.characterAttackText = Add<Text>("characterAttackText", t);
        Label("ui_efficiency", t, "efficiencyLabel");
        panel.characterEfficiencyText = Add<Text>("characterEfficiencyText", t);
        Label("ui_defense", t, "defenseLabel");
        panel.characterDefenseText = Add<Text>("characterDefenseText", t);
        panel.characterDescText = Add<Text>("characterDescText", t);
        // The character panel has its own five equipment slots, separate from the home screen's;
        // LookMain reads both sets.
        panel.characterEquipSlot = EquipSlots(t);
        panel.selectCharacterButton = MakeButton("selectCharacterButton", t, "ui_select");
        panel.closeCharacterPanelButton = MakeButton("closeCharacterPanelButton", t, "ui_back");
    }

    static void BuildStagePanel(MainUIManager mum, Transform ui)
    {
        StagePanel panel = Add<StagePanel>("StagePanel", ui);
        mum.stagePanel = panel;
        GameObject content = Content(panel.transform);
        panel.animator = Clip("animator", panel.transform, content, "fadein", "fadeout");
        Transform t = content.transform;

        Label("ui_difficulty", t, "title");
        // Each difficulty button gets its label key ui_difficulty_ followed by the difficulty, as
        // in ui_difficulty_nightmare.
        panel.normalButton = DifficultyButton("normalButton", t, GameDifficulty.normal);
        panel.nightmareButton = DifficultyButton("nightmareButton", t, GameDifficulty.nightmare);
        // The lock images exist only on nightmare and hell and start enabled, unlike the images
        // made by Hidden.
        panel.nightmareLockImage = Add<Image>("nightmareLockImage", panel.nightmareButton.transform);
        panel.hellButton = DifficultyButton("hellButton", t, GameDifficulty.hell);
        panel.hellLockImage = Add<Image>("hellLockImage", panel.hellButton.transform);
        panel.difficultyMessage = Add<Text>("difficultyMessage", t);
        panel.stageButtonWrapper = Child("stageButtonWrapper", t).transform;
        panel.stageButtonPrefab = stageButtonPrefab;
        panel.closeStagePanelButton = MakeButton("closeStagePanelButton", t, "ui_back");
    }

    static Button DifficultyButton(string name, Transform parent, GameDifficulty difficulty)
    {
        Button button = MakeButton(name, parent, "ui_difficulty_" + difficulty);
        // The GameDifficultyButton sits on the button's own object and holds both the button and
        // its difficulty.
        GameDifficultyButton difficultyButton = button.gameObject.AddComponent<GameDifficultyButton>();
        difficultyButton.button = button;
        difficultyButton.gameDifficulty = difficulty;
        // The border starts hidden.
        difficultyButton.borderImage = Hidden("borderImage", button.transform);
        return button;
    }

    static void BuildEnemyPanel(MainUIManager mum, Transform ui)
    {
        EnemyPanel panel = Add<EnemyPanel>("EnemyPanel", ui);
        mum.enemyPanel = panel;
        GameObject content = Content(panel.transform);
        panel.animator = Clip("animator", panel.transform, content, "fadein", "fadeout");
        Transform t = content.transform;

        Label("ui_monster", t, "title");
        panel.enemyFoundStatus = Add<Text>("enemyFoundStatus", t);
        panel.enemyStarStatus = Add<Text>("enemyStarStatus", t);
        panel.enemyButtonWrapper = Child("enemyButtonWrapper", t).transform;
        // Enemy entries come from the shared enemy button prefab, which names each copy enemy_
        // followed by its enemyId.
        panel.enemyButtonPrefab = enemyButtonPrefab;
        panel.enemyWrapper = Child("enemyWrapper", t).transform;
        panel.questionPrefab = questionPrefab;
        // A bare object with no components.
        panel.infoPlaceHolder = Child("infoPlaceHolder", t);
        panel.enemyInfoText = Add<Text>("enemyInfoText", t);
        panel.closeEnemyPanelButton = MakeButton("closeEnemyPanelButton", t, "ui_back");
    }

    static void BuildUpgradePanel(MainUIManager mum, Transform ui)
    {
        UpgradePanelScript panel = Add<UpgradePanelScript>("UpgradePanel", ui);
        mum.upgradePanel = panel;
        GameObject content = Content(panel.transform);
        // This animator goes to MainUIManager's upgradePanelAnimator, not to a field on the panel
        // as with the other panels.
        mum.upgradePanelAnimator = Clip("upgradePanelAnimator", panel.transform, content, "fadein", "fadeout");
        Transform t = content.transform;

        Label("ui_upgrade", t, "title");
        Label("ui_weapon", t, "weaponLabel");
        panel.weaponListWrapper = Child("weaponListWrapper", t).transform;
        Label("ui_tool", t, "toolLabel");
        panel.toolListWrapper = Child("toolListWrapper", t).transform;
        // The weapon and tool lists share the one row prefab.
        panel.itemButtonPrefab = upgradeItemPrefab;
        mum.upgradeBackButton = MakeButton("upgradeBackButton", t, "ui_back");
    }

    static void BuildRebirthPanel(MainUIManager mum, Transform ui)
    {
        ZentabexRebirthPanelScript panel = Add<ZentabexRebirthPanelScript>("ZentabexRebirthPanel", ui);
        mum.zentabexRebirthPanel = panel;
        GameObject content = Content(panel.transform);
        panel.animator = Clip("animator", panel.transform, content, "fadein", "fadeout");
        Transform t = content.transform;

        Label("ui_rebirth", t, "title");
        // named apart from the home screen's zentabexRebirthButton, which opens this panel
        panel.zentabexRebirthButton = MakeButton("rebirthStoreButton", t);
        // The button sits in the rebirth panel's content but is assigned to MainUIManager.
        mum.zentabexGameButton = MakeButton("zentabexGameButton", t);
        panel.closeZentabexRebirthPanelButton = MakeButton("closeZentabexRebirthPanelButton", t, "ui_back");
    }

    /// <summary>The images look cannot show as text: the start stage's difficulty and the equipment slots on screen.</summary>
    static string LookMain()
    {
        // With no MainUIManager it returns null, which Look treats as no extra lines.
        MainUIManager mum = Object.FindObjectOfType<MainUIManager>();
        if (mum == null)
            return null;
        List<string> lines = new List<string>();
        // Needs StageButton active and a sprite set: with the sprite named nightmare the line is
        // "difficulty: nightmare".
        if (mum.StageButton.gameObject.activeInHierarchy && mum.gameDifficultyImage.sprite != null)
            lines.Add("difficulty: " + mum.gameDifficultyImage.sprite.name);
        // The home slots come first, then the character panel's; a slot is listed only when it is
        // active in the hierarchy and its item image is enabled, so a sprite named dagger with
        // level text 3 gives "dagger level 3".
        List<string> equipment = mum.characterEquipSlot.Concat(mum.characterPanel.characterEquipSlot)
            .Where(s => s.gameObject.activeInHierarchy && s.itemImage.enabled)
            .Select(s => s.itemImage.sprite.name + " level " + s.itemLevelText.text).ToList();
        if (equipment.Count > 0)
            lines.Add("equipment: " + string.Join(", ", equipment));
        // With neither line it returns "", which Look skips.
        return string.Join("\n", lines);
    }
}
