// The "play" scene: CameraController (created first, its Awake must run before PlayManager's),
// PlayUIManager with the slots, HUD prefabs and the panels its code shows and hides, the sun, and
// the PlayManager object with its managers (PlayManager added last, so their Awake comes first).
// look adds the map around the player: walls #, ground ., the player ^ > v < by facing, enemies by
// the first letter of their id in capitals, things in lower case (t tree, r rock, i iron rock,
// b box, c chest, s sign, h shrine, n npc, d door, x trap, : stage event), $ coin, * item, + craft
// item; then the slots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zentabex;

public static partial class Scenes
{
    /// <summary>
    /// Scenes.RegisterAll calls this with the other scenes; it only hands over to
    /// PlayScene.Register.
    /// </summary>
    public static void RegisterPlay()
    {
        PlayScene.Register();
    }
}

/// <summary>The dead panel's animator: the fall shows the revive offer, continue hides it, and game over or
/// the final clear show the result instead. Both cover the top bar, as their full-screen images do.</summary>
public class DeadPanelClip : MonoBehaviour
{
    /// <summary>
    /// The revive offer. Fall shows it, and Continue and Result hide it.
    /// </summary>
    public GameObject deadPanel;
    public GameObject resultPanel;
    /// <summary>
    /// In this scene BuildRunPanels sets this to the top bar, so the top bar's own animator and
    /// this clip both switch the same object.
    /// </summary>
    public GameObject covered;

    /// <summary>
    /// Run by name from the animator's "fall" clip event. The result panel is left as it is.
    /// </summary>
    void Fall()
    {
        deadPanel.SetActive(true);
        covered.SetActive(false);
    }

    /// <summary>
    /// Run by the "continue" clip event. It brings the top bar back and leaves the result panel
    /// untouched.
    /// </summary>
    void Continue()
    {
        deadPanel.SetActive(false);
        covered.SetActive(true);
    }

    /// <summary>
    /// Both the "gameover" and "cleargame" events land here, so the two endings differ only in what
    /// the game writes into the result panel's texts.
    /// </summary>
    void Result()
    {
        deadPanel.SetActive(false);
        resultPanel.SetActive(true);
        covered.SetActive(false);
    }
}

/// <summary>The d-pad attack button's press: the button sets InputManager.isTouching while it is held down,
/// as the scene's pointer events on it do; a click holds it for one frame.</summary>
public class AttackButtonPress : MonoBehaviour
{
    /// <summary>
    /// Set by BuildPlay right after AddComponent. Awake does not use it: it is read only once a
    /// click starts Press.
    /// </summary>
    public InputManager inputManager;

    void Awake()
    {
        // Each click starts a new coroutine on this button's object. Two clicks in one frame
        // therefore run two Press coroutines side by side.
        GetComponent<Button>().onClick.AddListener(() => StartCoroutine(Press()));
    }

    /// <summary>
    /// True for one frame and false on the next. A click in frame N leaves isTouching true through
    /// frame N and clears it when the coroutine resumes in frame N+1.
    /// </summary>
    System.Collections.IEnumerator Press()
    {
        inputManager.isTouching = true;
        yield return null;
        inputManager.isTouching = false;
    }
}

/// <summary>Builds the play scene (its own class, so its helpers do not meet the other scene files').</summary>
static class PlayScene
{
    /// <summary>
    /// Keys are FieldThing.thingId values. LookCell shows '?' for an id missing here.
    /// </summary>
    static readonly Dictionary<string, char> thingSymbols = new Dictionary<string, char>
    {
        { "tree", 't' }, { "rock", 'r' }, { "rock_iron", 'i' }, { "box", 'b' }, { "chest", 'c' }, { "sign", 's' },
        { "shrine", 'h' }, { "npc", 'n' }, { "door", 'd' }, { "trap", 'x' }, { "event", ':' }
    };

    public static void Register()
    {
        // BuildPlay becomes the builder for the scene named "play".
        EngineHost.RegisterScene("play", BuildPlay);
    }

    #region Building helpers

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position, rotation and
    /// scale at their defaults under the parent.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The component sits on a new child object, so its gameObject is that child and not parent.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Child(name, parent).AddComponent<T>();
    }

    /// <summary>A button with a label whose LanguageComponent shows the translation of key.</summary>
    static Button MakeButton(string name, Transform parent, string key)
    {
        // The text is a child named "label". Its LanguageComponent fills it with the translation
        // of key.
        Button button = Add<Button>(name, parent);
        Text text = Add<Text>("label", button.transform);
        LanguageComponent language = text.gameObject.AddComponent<LanguageComponent>();
        language.target = text;
        language.key = key;
        return button;
    }

    #endregion

    static void BuildPlay()
    {
        // LookPlay is set before anything else exists. It returns null until the PlayManager, its
        // map and its player are there.
        Host.ExtraLook = LookPlay;

        GameObject camera = new GameObject("CameraController") { tag = "CameraController" };
        camera.AddComponent<CameraController>().basicCameraSize = 7f;

        GameObject ui = new GameObject("PlayUI") { tag = "PlayUIManager" };
        PlayUIManager pum = ui.AddComponent<PlayUIManager>();
        BuildPlayUI(pum, ui.transform);

        Light sun = new GameObject("Sun").AddComponent<Light>();

        // Entity.Awake and Bomb.Init find this object by the "PlayManager" tag.
        GameObject play = new GameObject("PlayManager") { tag = "PlayManager" };
        play.AddComponent<MapManager>();
        play.AddComponent<ObjectPool>();
        play.AddComponent<PlayerManager>();
        play.AddComponent<EnemyManager>();
        // The field item prefab ObjectManager spawns, loaded from the Resources path item/field.
        play.AddComponent<ObjectManager>().fieldItemPrefab = Resources.Load<FieldItem>("item/field");

        InputManager im = play.AddComponent<InputManager>();
        // The d-pad and attack wrappers are children of the UI object, alongside the slots and
        // panels.
        im.arrowButtonWrapper = Child("arrowButtonWrapper", ui.transform);
        im.arrowUpButton = Add<Button>("arrowUpButton", im.arrowButtonWrapper.transform);
        im.arrowRightButton = Add<Button>("arrowRightButton", im.arrowButtonWrapper.transform);
        im.arrowDownButton = Add<Button>("arrowDownButton", im.arrowButtonWrapper.transform);
        im.arrowLeftButton = Add<Button>("arrowLeftButton", im.arrowButtonWrapper.transform);
        im.attackButtonWrappe = Child("attackButtonWrapper", ui.transform);
        im.attackButton = Add<Button>("attackButton", im.attackButtonWrappe.transform);
        // This ties the attack button to the same InputManager that holds it. A click then raises
        // isTouching for a frame.
        im.attackButton.gameObject.AddComponent<AttackButtonPress>().inputManager = im;

        PlayManager pm = play.AddComponent<PlayManager>();
        pm.sun = sun;
        // Two tombstone prefabs in index order, 0 then 1. The array holds the assets' transforms.
        pm.tombStones = new[] { Resources.Load<GameObject>("tombstone/0").transform, Resources.Load<GameObject>("tombstone/1").transform };
        pm.statue = Resources.Load<GameObject>("statue").transform;
    }

    /// <summary>Slots, hearts and HUD prefabs, and the panels shown by SetActive or by an animator.
    /// The other panels' fields are the placeholders.</summary>
    static void BuildPlayUI(PlayUIManager pum, Transform ui)
    {
        // PlaySlots numbers each list from 0, e.g. EquipSlot0 to EquipSlot4 for the five equipment
        // slots.
        pum.equipSlots = PlaySlots("EquipSlot", SlotType.EquipmentSlot, 5, ui);
        pum.materialSlots = PlaySlots("MaterialSlot", SlotType.MaterialSlot, 4, ui);
        pum.instantSlots = PlaySlots("InstantSlot", SlotType.InstantSlot, 3, ui);

        // The hearts go into this container. Its GridLayoutGroup lays them out.
        pum.heartContainer = Add<RectTransform>("heartContainer", ui);
        pum.heartGrid = pum.heartContainer.gameObject.AddComponent<GridLayoutGroup>();
        pum.heartPrefab = Resources.Load<HeartImageScript>("hud/Heart");
        pum.healthHUD = Resources.Load<HealthHUD>("hud/HealthHUD");
        pum.messageHUD = Resources.Load<MessageHUD>("hud/MessageHUD");
        pum.canvasMessageHUD = Resources.Load<CanvasMessageHudScript>("hud/CanvasMessageHUD");
        pum.hudContainer = Child("hudContainer", ui).transform;

        // The craft panel starts hidden, as do the tutorial skip panel, the info panel and the
        // ad-and-coin wrapper below.
        GameObject craft = Child("craftPanel", ui);
        craft.SetActive(false);
        pum.craftPanel = craft.AddComponent<CraftPanelScript>();
        // a clickable row per recipe (the item made), with a row per material under it
        pum.craftPanel.craftItemPrefab = CraftRow("craftItem", true);
        pum.craftPanel.materialRequirePrefab = CraftRow("materialRequire", false);

        pum.skipTutorialPanel = Child("skipTutorialPanel", ui).transform;
        pum.skipTutorialPanel.gameObject.SetActive(false);
        pum.skipTutorialButton = MakeButton("skipTutorialButton", pum.skipTutorialPanel, "ui_skiptutorial");

        pum.infoPanel = Child("infoPanel", ui);
        pum.infoPanel.SetActive(false);
        pum.infoPanelCloseButton = Add<Button>("infoPanelCloseButton", pum.infoPanel.transform);
        pum.junkItemButton = MakeButton("junkItemButton", pum.infoPanel.transform, "ui_junk");
        pum.slotLockButton = Add<Button>("slotLockButton", pum.infoPanel.transform);
        // This is the lock button's own image, kept so its look can be changed.
        pum.slotLockButtonImage = pum.slotLockButton.image;
        Transform info = pum.infoPanel.transform;
        pum.infoImage = Add<Image>("infoImage", info);
        pum.infoTitle = Add<Text>("infoTitle", info);
        pum.infoType = Add<Text>("infoType", info);
        pum.infoDesc = Add<Text>("infoDesc", info);
        pum.infoQuantity = Add<Text>("infoQuantity", info);
        pum.infoLevelPanel = Child("infoLevelPanel", info).transform;
        pum.infoLevelText = Add<Text>("infoLevelText", pum.infoLevelPanel);

        pum.adAndCoinWrapper = Child("adAndCoinWrapper", ui);
        pum.adAndCoinWrapper.SetActive(false);
        pum.adAndCoinButton = Add<Button>("adAndCoinButton", pum.adAndCoinWrapper.transform);

        // the pause panel shows on the animator's fadein and hides on fadeout (PanelClip, main scene's file)
        GameObject pause = Child("pausePanel", ui);
        pause.SetActive(false);
        pum.pausePanel = pause.transform;
        // The animator gets an object of its own. Deactivating the pause panel then does not stop
        // the animator that has to show it again, since an inactive object's components do not
        // run.
        GameObject pauseClip = Child("pauseAnimator", ui);
        pauseClip.AddComponent<PanelClip>().content = pause;
        pum.pauseAnimator = pauseClip.AddComponent<Animator>();
        // Each clip event calls PanelClip's Show or Hide by name, at time 0 of the clip.
        pum.pauseAnimator.AddClipEvent("fadein", 0, "Show");
        pum.pauseAnimator.AddClipEvent("fadeout", 0, "Hide");
        pum.resumeButton = MakeButton("resumeButton", pause.transform, "ui_resume");
        // the tutorial relabels this button through its own LanguageComponent
        pum.giveUpOnPauseButton = Add<Button>("giveUpOnPauseButton", pause.transform);
        LanguageComponent giveUpLabel = pum.giveUpOnPauseButton.gameObject.AddComponent<LanguageComponent>();
        giveUpLabel.target = Add<Text>("label", pum.giveUpOnPauseButton.transform);
        giveUpLabel.key = "ui_giveup";

        BuildRunPanels(pum, ui);
    }

    /// <summary>
    /// The child starts inactive. Only SetActive, from a clip's Show or from DeadPanelClip, makes
    /// it appear.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>An animator whose show triggers show content and whose hide trigger hides it (PanelClip).</summary>
    static Animator Clip(string name, Transform parent, GameObject content, string hide, params string[] show)
    {
        // The animator lives on its own object beside content and not inside it, for the same
        // reason as the pause animator.
        GameObject go = Child(name, parent);
        go.AddComponent<PanelClip>().content = content;
        Animator animator = go.AddComponent<Animator>();
        // For the top bar, Clip("topPanelAnimator", ui, top, "slideout", "slidein", "show") makes
        // both "slidein" and "show" show it and "slideout" hide it.
        foreach (string trigger in show)
            animator.AddClipEvent(trigger, 0, "Show");
        animator.AddClipEvent(hide, 0, "Hide");
        return animator;
    }

    /// <summary>
    /// This is the same label MakeButton builds, but without a button, placed straight under
    /// parent.
    /// </summary>
    static Text Label(string key, Transform parent)
    {
        Text text = Add<Text>("label", parent);
        LanguageComponent language = text.gameObject.AddComponent<LanguageComponent>();
        language.target = text;
        language.key = key;
        return text;
    }

    /// <summary>A text drawn with an outline.</summary>
    static Text Outlined(string name, Transform parent)
    {
        // NicerOutline comes from the UnityEngine.UI.Extensions package.
        Text text = Add<Text>(name, parent);
        text.gameObject.AddComponent<UnityEngine.UI.Extensions.NicerOutline>();
        return text;
    }

    /// <summary>The top bar with the pause button, the bottom bar with the craft button, the counter, the dead panel (the revive offer) and the
    /// result panel, each shown only by the game's animator triggers.</summary>
    static void BuildRunPanels(PlayUIManager pum, Transform ui)
    {
        // The top bar is hidden at first and shown by the animator's "slidein" or "show".
        // DeadPanelClip also hides it and shows it again through covered.
        GameObject top = Hidden("topPanel", ui);
        pum.topPanelAnimator = Clip("topPanelAnimator", ui, top, "slideout", "slidein", "show");
        pum.pauseButton = MakeButton("pauseButton", top.transform, "ui_pause");
        GameObject bottom = Hidden("bottomPanel", ui);
        pum.bottomPanelAnimator = Clip("bottomPanelAnimator", ui, bottom, "slideout", "slidein", "show");
        pum.craftPanelOpenButton = Add<Button>("craftPanelOpenButton", bottom.transform);
        pum.craftPanelOpenButtonImage = pum.craftPanelOpenButton.image;

        pum.counterPanel = Hidden("counterPanel", ui);
        // The counter has one show trigger, "on", and the hide trigger "off".
        pum.counterPanelAnimator = Clip("counterPanelAnimator", ui, pum.counterPanel, "off", "on");
        pum.counterGradation = Add<Image>("counterGradation", pum.counterPanel.transform);
        pum.counterText = Outlined("counterText", pum.counterPanel.transform);
        pum.subCounterText = Outlined("subCounterText", pum.counterPanel.transform);

        // The dead and result panels are siblings under ui, not children of this object, so hiding
        // them never disables the animator that drives them.
        DeadPanelClip panels = Child("deadPanelAnimator", ui).AddComponent<DeadPanelClip>();
        panels.deadPanel = Hidden("deadPanel", ui);
        panels.resultPanel = Hidden("resultPanel", ui);
        panels.covered = top;
        pum.deadPanelAnimator = panels.gameObject.AddComponent<Animator>();
        pum.deadPanelAnimator.AddClipEvent("fall", 0, "Fall");
        pum.deadPanelAnimator.AddClipEvent("continue", 0, "Continue");
        pum.deadPanelAnimator.AddClipEvent("gameover", 0, "Result");
        // "gameover" and "cleargame" both call Result, so either ending swaps the revive offer for
        // the result panel.
        pum.deadPanelAnimator.AddClipEvent("cleargame", 0, "Result");

        Transform dead = panels.deadPanel.transform;
        Label("ui_coin", dead);
        pum.coinTextInDeadPanel = Add<Text>("coinTextInDeadPanel", dead);
        pum.timerSlide = Add<Slider>("timerSlide", dead);
        pum.reviveHeartContainer = Child("reviveHeartContainer", dead).transform;
        pum.reviveHeartPrefab = Resources.Load<GameObject>("hud/ReviveHeart").transform;
        pum.continueWithAdButton = MakeButton("continueWithAdButton", dead, "ui_revive");
        // Both revive buttons carry the "ui_revive" label. The coin button also holds
        // reviveCostText as a second child text next to its label.
        pum.continueWithCoinButton = MakeButton("continueWithCoinButton", dead, "ui_revive");
        pum.reviveCostText = Add<Text>("reviveCostText", pum.continueWithCoinButton.transform);
        pum.gameOverButton = MakeButton("gameOverButton", dead, "ui_gameover");

        Transform result = panels.resultPanel.transform;
        Label("ui_result", result);
        pum.resultLabel = Outlined("resultLabel", result);
        // Adds a translated label and then a value text named after the key without its first
        // three characters. For example, "ui_kill" gives Substring(3) = "kill", so the text is
        // named "killScore".
        Text Score(string key)
        {
            Label(key, result);
            return Add<Text>(key.Substring(3) + "Score", result);
        }
        pum.killScore = Score("ui_kill");
        pum.comboScore = Score("ui_combo");
        pum.coinScore = Score("ui_coin");
        pum.craftingScore = Score("ui_crafting");
        pum.shrineScore = Score("ui_shrine");
        pum.questScore = Score("ui_quest");
        pum.totalScore = Score("ui_total");
        pum.doubleCoinButton = MakeButton("doubleCoinButton", result, "ui_doublecoin");
        pum.mainButton = MakeButton("mainButton", result, "ui_main");
    }

    /// <summary>A row asset showing an item's image, name and quantity.</summary>
    static MaterialRequireScript CraftRow(string name, bool isButton)
    {
        // Components are added between CreatePrefab and FinishPrefab. The craft panel gets the
        // row's MaterialRequireScript.
        GameObject row = EngineHost.CreatePrefab(name);
        // Only the recipe row is clickable. The material rows under it only display.
        if (isButton)
            row.AddComponent<Button>();
        MaterialRequireScript script = row.AddComponent<MaterialRequireScript>();
        EngineHost.FinishPrefab(row);
        return script;
    }

    static List<SlotScript> PlaySlots(string name, SlotType slotType, int count, Transform ui)
    {
        List<SlotScript> slots = new List<SlotScript>();
        // Each slot is a direct child of ui named name plus index, and slotIndex equals its
        // position in the list. A count of 0 returns an empty list.
        for (int i = 0; i < count; i++)
        {
            SlotScript slot = Add<SlotScript>(name + i, ui);
            slot.slotType = slotType;
            slot.slotIndex = i;
            slot.button = slot.gameObject.AddComponent<Button>();
            slot.itemImage = Add<Image>("itemImage", slot.transform);
            // The item image starts disabled, so an empty slot shows no picture.
            slot.itemImage.enabled = false;
            slots.Add(slot);
        }
        return slots;
    }

    static string LookPlay()
    {
        PlayManager pm = Object.FindObjectOfType<PlayManager>();
        // Null until the PlayManager, its map and its player all exist.
        if (pm == null || pm.mm.map == null || pm.prm.player == null)
            return null;

        Map map = pm.mm.map;
        Player player = pm.prm.player;
        // Only the camera's x and z are printed, each with one decimal.
        Vector3 camera = pm.cc.transform.position;
        List<string> lines = new List<string>
        {
            $"stage {pm.currentStageData.stageNumber} ({pm.currentStageData.stageType}) {map.width}x{map.height}, player ({player.mapNode.x},{player.mapNode.y}) facing {player.direction}, "
                + $"hp {player.health}/{player.buffedHp}, hearts {pm.pum.hearts.Count}, camera ({camera.x:F1},{camera.z:F1}), rendered sectors {string.Join(",", pm.mm.renderedSectors.Keys.OrderBy(k => k))}"
        };

        // Maps each symbol to the ids drawn with it. Two enemy ids with the same first letter
        // share one capital and are listed together, split by "/".
        SortedDictionary<char, SortedSet<string>> legend = new SortedDictionary<char, SortedSet<string>>();
        // A window of nine rows at most, centred on the player and clamped to the map. On a
        // 20-high map, a player at y = 2 gets rows 0 to 6, each the full map width.
        for (int y = System.Math.Max(0, player.mapNode.y - 4); y <= System.Math.Min(map.height - 1, player.mapNode.y + 4); y++)
        {
            char[] row = new char[map.width];
            for (int x = 0; x < map.width; x++)
            {
                string id = null;
                // Only enemies and objects set id. The player and terrain leave it null and never
                // enter the legend.
                row[x] = LookCell(pm, x, y, ref id);
                if (id != null)
                {
                    if (!legend.ContainsKey(row[x]))
                        legend[row[x]] = new SortedSet<string>();
                    legend[row[x]].Add(id);
                }
            }
            // Each row is labelled with y, right-aligned in three characters, e.g. "  5 ".
            lines.Add($"{y,3} {new string(row)}");
        }
        if (legend.Count > 0)
            lines.Add("legend: " + string.Join(", ", legend.Select(p => p.Key + " " + string.Join("/", p.Value))));

        // the tutorial's hint animation, which has no text
        if (pm.pum.helpAnimator.lastTrigger != null)
            lines.Add("hint: " + pm.pum.helpAnimator.lastTrigger);
        // Equipment slots show durability, and material and instant slots show quantity.
        lines.Add("slots: " + LookSlots(pm.prm.equipmentSlots, false) + " | " + LookSlots(pm.prm.materialSlots, true) + " | " + LookSlots(pm.prm.instantSlots, true));
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Cells are checked in order: player, then the first living enemy on the cell, then the first
    /// non-null object listed there, then the terrain.
    /// </summary>
    static char LookCell(PlayManager pm, int x, int y, ref string id)
    {
        Player player = pm.prm.player;
        if (player.mapNode.x == x && player.mapNode.y == y)
            return player.direction == Direction.Right ? '>' : player.direction == Direction.Down ? 'v' : player.direction == Direction.Left ? '<' : '^';

        foreach (Enemy enemy in pm.em.spawnedEnemyList)
        {
            if (enemy != null && !enemy.dead && enemy.mapNode.x == x && enemy.mapNode.y == y)
            {
                id = enemy.data.enemyId;
                // The enemy's symbol is the first letter of its enemyId, upper-cased invariantly.
                return char.ToUpperInvariant(id[0]);
            }
        }

        // Only the first non-null object in the cell's list is drawn. Any others on the same cell
        // do not show.
        GameObject shown = pm.om.GetObjectsFromDic(new MapNode(x, y)).FirstOrDefault(o => o != null);
        if (shown != null)
        {
            FieldItem item = shown.GetComponent<FieldItem>();
            if (item != null)
            {
                id = item.itemId;
                // A craft item shows '+' even if its id starts with "coin_". A non-craft id with
                // that prefix shows '$', and any other item shows '*'.
                return item.isCraftItem ? '+' : id.StartsWith("coin_") ? '$' : '*';
            }
            id = shown.GetComponent<FieldThing>().thingId;
            return thingSymbols.TryGetValue(id, out char symbol) ? symbol : '?';
        }

        // Terrain codes above 8 count as walls, the same test Enemy.GetAttackGrid uses to stop an
        // attack.
        return pm.mm.map.terrain[x, y] > 8 ? '#' : '.';
    }

    static string LookSlots(List<Slot> slots, bool withQuantity)
    {
        // An empty slot prints "-". A filled one prints the id then " x" and the quantity, or the
        // id, a space and the durability for equipment.
        return string.Join(", ", slots.Select(s => s.itemType == ItemType.none ? "-"
            : withQuantity ? s.itemId + " x" + s.quantity : s.itemId + " " + s.durability));
    }
}
