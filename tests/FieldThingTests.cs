// Field things (trees, rocks, boxes, chests, signs, NPCs, shrines, doors, traps, stage
// events), crafting and craft items, and quests, played through the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zentabex;

/// <summary>
/// Each test boots a game through the host, moves the player with arrow keys along the WalkTo path
/// search, and checks the field things through the PlayManager's object dictionary, map codes and
/// slots, ending by asserting that no engine errors were logged.
/// </summary>
public class FieldThingTests
{
    /// <summary>
    /// Looked up again on every call, so it follows the PlayManager of whatever scene the latest
    /// boot or scene load made.
    /// </summary>
    static PlayManager Pm()
    {
        return Object.FindObjectOfType<PlayManager>();
    }

    static Player Player()
    {
        return Pm().prm.player;
    }

    /// <summary>
    /// Returns the first component of type T among the objects the object manager lists for the
    /// cell, skipping null entries, or null when none has one. Tests keep these references and
    /// later compare them with null to see that the thing was destroyed.
    /// </summary>
    static T At<T>(int x, int y) where T : Component
    {
        return Pm().om.GetObjectsFromDic(new MapNode(x, y)).Where(o => o != null).Select(o => o.GetComponent<T>()).FirstOrDefault(t => t != null);
    }

    /// <summary>A cell the walk may cross: open ground or an item, but no trap, stage event or craft item.</summary>
    static bool Free(int x, int y)
    {
        // A cell is free when its terrain code is under 9 and its object code is empty or item,
        // and it holds no trap and no stage event; anything else blocks the path search.
        Map map = Pm().mm.map;
        int code = map.objects[x, y];
        return map.terrain[x, y] < 9 && (code == (int)MapObjectType.empty || code == (int)MapObjectType.item)
            && At<Trap>(x, y) == null && At<StageEvent>(x, y) == null;
    }

    /// <summary>
    /// Neighbouring cells differ in one coordinate, so one test per axis picks the key; y grows
    /// downward, so (4,14) to (4,13) gives "Up".
    /// </summary>
    static string Arrow(int fromX, int fromY, int toX, int toY)
    {
        return toX > fromX ? "Right" : toX < fromX ? "Left" : toY < fromY ? "Up" : "Down";
    }

    /// <summary>Arrow keys along a shortest free path until the player stands on (x, y).</summary>
    static void WalkTo(Host host, int x, int y)
    {
        // At most 150 steps. Each step plans afresh from the current cell, because enemies move
        // and broken things change the map between key presses.
        for (int step = 0; step < 150 && (Player().mapNode.x, Player().mapNode.y) != (x, y); step++)
        {
            (int, int) start = (Player().mapNode.x, Player().mapNode.y);
            // a potion when low, as a player would
            if (Player().health <= 2)
                host.Run("click InstantSlot0");
            // Breadth-first search: each reached cell maps to the cell it was reached from. The
            // start maps to itself, which both marks it as seen and ends the walk back below.
            Dictionary<(int, int), (int, int)> from = new Dictionary<(int, int), (int, int)> { [start] = start };
            Queue<(int x, int y)> queue = new Queue<(int, int)>(new[] { start });
            // The search stops as soon as the target has a predecessor or every reachable cell has
            // been visited.
            while (queue.Count > 0 && !from.ContainsKey((x, y)))
            {
                (int cx, int cy) = queue.Dequeue();
                foreach ((int, int) next in new[] { (cx + 1, cy), (cx - 1, cy), (cx, cy + 1), (cx, cy - 1) })
                {
                    // The target is exempt from Free, so a walk may end on a cell that is not
                    // itself walkable ground; every other step must be in bounds, unseen and free.
                    if (next.Item1 >= 0 && next.Item2 >= 0 && next.Item1 < Pm().mm.map.width && next.Item2 < Pm().mm.map.height
                        && !from.ContainsKey(next) && (next == (x, y) || Free(next.Item1, next.Item2)))
                    {
                        from[next] = (cx, cy);
                        queue.Enqueue(next);
                    }
                }
            }

            // Walking predecessors back from the target until one's predecessor is the start finds
            // the first step. Example: for the path (4,14), (4,13), (4,12), from[(4,12)] is
            // (4,13), whose predecessor is the start, so the key is Up.
            if (from.ContainsKey((x, y)))
            {
                (int, int) cell = (x, y);
                while (from[cell] != start)
                    cell = from[cell];
                // One press with a short wait; the outer loop then checks the position and plans
                // again.
                Key(host, Arrow(start.Item1, start.Item2, cell.Item1, cell.Item2), 0.3f);
            }
            else
            {
                // an enemy in the way
                host.Run("wait 0.3");
            }
        }
        // The look output is the failure message, so a stuck walk shows the board.
        Assert.True((x, y) == (Player().mapNode.x, Player().mapNode.y), host.Run("look"));
    }

    /// <summary>Walks to (x, y) and walks into the thing beside it.</summary>
    static void Use(Host host, int x, int y, string arrow)
    {
        // After the walk the extra press goes toward the thing beside the player; with something
        // blocking there, it acts on that thing instead of moving.
        WalkTo(host, x, y);
        Key(host, arrow);
    }

    static void Key(Host host, string arrow, float wait = 0.6f)
    {
        host.Run("key " + arrow + "Arrow");
        // The invariant culture keeps the decimal point a dot, as the wait command reads it,
        // whatever the machine's locale.
        host.Run("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    static Host Run()
    {
        // Boots and starts a run with StartRun's default stage, the stage 1 with the slime the
        // enemy tests use.
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        return host;
    }

    /// <summary>A run started in the act's town, kept as the start stage of normal: no enemies
    /// there, so its things are met without a fight.</summary>
    static Host Town()
    {
        Host host = TestGame.Boot();
        // The start-stage pref that the stage panel writes is set before the start click; the
        // assertion below checks that the run opens in a town stage.
        PlayerPrefs.SetInt("startstage1", -1);
        host.Run("wait 3");
        // Marks the tutorial done, the same status the tutorial's own end sets, so the start click
        // skips the tutorial.
        GameManager.Instance.SetTutorialStatus(1);
        host.Run("click startButton");
        host.Run("wait 1.2");
        Assert.Equal(StageType.town, Pm().currentStageData.stageType);
        return host;
    }

    static void Junk(Host host, int equipIndex)
    {
        // "clicked" comes back only when the click fired. Slot 0 holds the weapon and slot 1 the
        // tool, judging by the dagger and axe tests.
        Assert.Equal("clicked EquipSlot" + equipIndex, host.Run("click EquipSlot" + equipIndex));
        Assert.Equal("clicked junkItemButton", host.Run("click junkItemButton"));
        Assert.Equal(ItemType.none, Pm().prm.equipmentSlots[equipIndex].itemType);
    }

    /// <summary>
    /// The axe hits for 2, doubled to 4 on a tree, which is at least the tree's 3 health, so one
    /// hit fells it. Bare hands hit for 1, so the tree goes 3, 2, 1 and falls on the third hit.
    /// Contents may be empty, so an absent drop compares as the empty string.
    /// </summary>
    [Fact]
    public void A_tree_falls_to_one_axe_hit_or_three_bare_hand_hits_and_drops_its_contents()
    {
        Host host = Town();
        Zentabex.Tree tree = At<Zentabex.Tree>(1, 12);
        string contents = tree.contents;
        Assert.Equal(3, tree.health);

        // the axe's efficiency 2, doubled on a tree
        Use(host, 1, 11, "Down");
        Assert.True(tree == null);
        Assert.Equal(contents, At<FieldItem>(1, 12)?.itemId ?? string.Empty);
        Assert.Equal((int)MapObjectType.empty, Pm().mm.map.objects[1, 12]);
        Assert.Equal(19, Pm().prm.toolSlot.durability);

        // bare hands: the character's efficiency 1
        Junk(host, 1);
        tree = At<Zentabex.Tree>(7, 14);
        contents = tree.contents;
        Use(host, 7, 13, "Down");
        Key(host, "Down");
        Assert.Equal(1, tree.health);
        Key(host, "Down");
        Assert.True(tree == null);
        Assert.Equal(contents, At<FieldItem>(7, 14)?.itemId ?? string.Empty);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The loops retry up to four times because the stage's slime can get in the way. Junking the
    /// dagger at (4,14) leaves it on that cell, and walking back there picks it up again.
    /// </summary>
    [Fact]
    public void A_box_ignores_a_hit_below_its_health_and_breaks_to_one_at_least_its_health()
    {
        Host host = Run();
        Box box = At<Box>(4, 10);
        string contents = box.contents;

        // the fist's 1 against health 2: nothing but a word (the dagger is left on the way)
        WalkTo(host, 4, 14);
        Junk(host, 0);
        for (int i = 0; i < 4 && !host.Run("look").Contains("Too sturdy. I need a stronger hit!"); i++)
        {
            Use(host, 4, 11, "Up");
            host.Run("hold 0.6");
            host.Run("wait 0.3");
        }
        Assert.Contains("Too sturdy. I need a stronger hit!", host.Run("look"));
        Assert.Equal(2, box.health);

        // the dagger's 2 breaks the box into its contents
        WalkTo(host, 4, 14);
        host.Run("wait 0.3");
        Assert.Equal("dagger", Pm().prm.weaponSlot.itemId);
        for (int i = 0; i < 4 && box != null; i++)
        {
            Use(host, 4, 11, "Up");
            host.Run("hold 0.6");
            host.Run("wait 0.3");
        }
        Assert.True(box == null);
        Assert.Equal(contents, At<FieldItem>(4, 10)?.itemId ?? string.Empty);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The open trigger fires on interaction, and 0.3 s later the chest is gone, leaving a coin
    /// behind. From (7,3) the Left press hits the rock at (6,3); the axe's 2 is not doubled there,
    /// so 4 health takes two hits.
    /// </summary>
    [Fact]
    public void A_chest_opens_on_interaction_then_breaks_into_its_contents_and_a_rock_takes_the_axe_undoubled()
    {
        Host host = Run();
        Chest chest = At<Chest>(7, 2);
        Rock rock = At<Rock>(6, 3);
        string contents = rock.contents;

        Use(host, 7, 3, "Up");
        Assert.True(chest.animator.HasTriggered("open"));
        host.Run("wait 0.3");
        Assert.True(chest == null);
        Assert.Equal("coin_blue", At<FieldItem>(7, 2).itemId);

        // the axe's 2 on a rock of health 4
        Use(host, 7, 3, "Left");
        Assert.Equal(2, rock.health);
        Use(host, 7, 3, "Left");
        Assert.True(rock == null);
        Assert.Equal(contents, At<FieldItem>(6, 3)?.itemId ?? string.Empty);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The first Up bump opens the door and turns its cell standable; a second Up then steps onto
    /// it. The NPC at (1,6) turns to the player at (2,6), so it faces Right. After its message
    /// clears, a second bump does not bring it back. A second bump at the shrine changes neither
    /// its score nor the total.
    /// </summary>
    [Fact]
    public void In_the_town_a_door_opens_a_sign_reads_the_npc_faces_the_player_and_talks_once_and_the_shrine_scores_once()
    {
        Host host = Town();
        Door door = At<Door>(4, 7);
        Use(host, 4, 8, "Up");
        Assert.True(door.isOpen);
        Assert.Equal((int)MapObjectType.standable, Pm().mm.map.objects[4, 7]);
        Key(host, "Up");
        Assert.Equal((4, 7), (Pm().prm.player.mapNode.x, Pm().prm.player.mapNode.y));
        Use(host, 3, 8, "Left");
        Sign sign = At<Sign>(2, 8);
        Assert.Equal(("Town", "Buy gear with coins, then go up to the next stage."), (sign.messageHUD.titleText.text, sign.messageHUD.messageText.text));
        Assert.Contains("Buy gear with coins", host.Run("look"));

        NPC npc = At<NPC>(1, 6);
        Use(host, 2, 6, "Left");
        Assert.Equal((true, Direction.Right), (npc.isInteracted, npc.direction));
        Assert.Contains("Take care out there, traveller.", host.Run("look"));
        host.Run("wait 3.5");
        Key(host, "Left");
        Assert.DoesNotContain("Take care out there", host.Run("look"));

        Shrine shrine = At<Shrine>(7, 6);
        Use(host, 6, 6, "Right");
        Assert.True(shrine.light.gameObject.activeSelf);
        Assert.Equal(30, ScoreManager.Instance.scoreData.shrineScore);
        int score = ScoreManager.Instance.GetScore();
        Key(host, "Right");
        Assert.Equal((30, score), (ScoreManager.Instance.scoreData.shrineScore, ScoreManager.Instance.GetScore()));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The Use before the tap already faces the player toward the shrine at (7,6); the tap leaves
    /// both cell and direction unchanged.
    /// </summary>
    [Fact]
    public void A_tap_facing_the_shrine_only_turns_the_player()
    {
        Host host = Town();
        Use(host, 6, 6, "Right");
        host.Run("tap");
        host.Run("wait 0.6");
        Assert.Equal((6, 6, Direction.Right), (Player().mapNode.x, Player().mapNode.y, Player().direction));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Without a tutorial status set, the start click runs the tutorial stage. Eleven Ups, then
    /// Right, Up, Up, Left, cross the hint events and the craft event. Two more Ups set the
    /// tutorial status to 1, and the last, longer wait lets the stage clear into stage 1.
    /// </summary>
    [Fact]
    public void The_tutorials_stage_events_show_the_hints_blink_the_craft_button_end_the_tutorial_and_clear()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        host.Run("click startButton");
        host.Run("wait 1.2");
        PlayUIManager pum = Pm().pum;

        // tap, swiperight and swipeleft hints up column 4, the craft event past the mushroom
        foreach (string arrow in Enumerable.Repeat("Up", 11).Concat(new[] { "Right", "Up", "Up", "Left" }))
            Key(host, arrow, 0.3f);
        Assert.True(pum.helpAnimator.HasTriggered("tap") && pum.helpAnimator.HasTriggered("swiperight") && pum.helpAnimator.HasTriggered("swipeleft"));
        Assert.True(pum.isCraftEventOccur);

        Key(host, "Up", 0.3f);
        Key(host, "Up", 0.3f);
        Assert.Equal(1, GameManager.Instance.GetTutorialStatus());
        Key(host, "Up", 1.5f);
        Assert.Equal(1, Pm().currentStageData.stageNumber);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The walk ends at (4,13), and the Up press steps onto the trap at (4,12). Health is still 6
    /// at once and drops to 5 only after the delay.
    /// </summary>
    [Fact]
    public void A_trap_hurts_the_player_standing_on_it_once_its_delay_has_passed()
    {
        Host host = Run();
        Use(host, 4, 13, "Up");
        Assert.Equal((4, 12, 6), (Player().mapNode.x, Player().mapNode.y, Player().health));
        host.Run("wait 0.5");
        Assert.Equal(5, Player().health);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_craft_panel_refuses_without_enough_materials_and_crafts_from_them()
    {
        Host host = Town();
        // drops are rolled per process (string hashes seed the generator): these two trees hold wood
        At<Zentabex.Tree>(1, 12).contents = "wood";
        At<Zentabex.Tree>(7, 14).contents = "wood";
        // The axe fells the tree in one hit, and the Down press steps onto its cell and picks the
        // wood up.
        Use(host, 1, 11, "Down");
        Key(host, "Down");
        Assert.Equal("wood 1", Pm().prm.materialSlots[0].itemId + " " + Pm().prm.materialSlots[0].quantity);

        host.Run("click craftPanelOpenButton");
        Assert.Equal((true, PlaySceneState.craft), (Pm().pum.isCraftPanelOpend, Pm().playSceneState));
        // The count is coloured by whether it meets the need: 1 of 2 shows the first colour, 2 of
        // 2 the second, and 0 of 2 after the craft the first again.
        Assert.Contains("Wooden Shield\n1\nWood\n<color=#CE3E3E>1</color>/2", host.Run("look"));
        host.Run("click wooden_shield");
        // A refused craft leaves the shield slot empty, keeps the single wood and gives no craft
        // score.
        Assert.Equal((ItemType.none, 1, 0), (Pm().prm.shieldSlot.itemType, Pm().prm.materialSlots[0].quantity, ScoreManager.Instance.scoreData.craftScore));
        // no steps while the panel is open
        Key(host, "Right");
        // The Right press is ignored while the craft panel is open, so the player stays at x 1.
        Assert.Equal(1, Player().mapNode.x);
        host.Run("click closeButton");
        Assert.Equal((false, PlaySceneState.home), (Pm().pum.isCraftPanelOpend, Pm().playSceneState));

        Use(host, 7, 13, "Down");
        Key(host, "Down");
        Key(host, "Down");
        host.Run("click craftPanelOpenButton");
        Assert.Contains("Wood\n<color=#92CE3E>2</color>/2", host.Run("look"));
        host.Run("click wooden_shield");
        // Crafting uses both woods, empties the material slot, equips a shield with durability 15
        // and adds 10 craft score.
        Assert.Equal(("wooden_shield", 15), (Pm().prm.shieldSlot.itemId, Pm().prm.shieldSlot.durability));
        Assert.Equal(ItemType.none, Pm().prm.materialSlots[0].itemType);
        Assert.Equal(10, ScoreManager.Instance.scoreData.craftScore);
        Assert.Contains("Wood\n<color=#CE3E3E>0</color>/2", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Bumping into the craft item without 25 coins leaves the player at (1,5), the balance
    /// unchanged and the item in place. After the ad's 100 coins the same bump buys it: the balance
    /// becomes coin + 100 − 25.
    /// </summary>
    [Fact]
    public void A_craft_item_pushes_back_a_player_short_of_coins_and_sells_to_one_who_has_them()
    {
        Host host = Town();
        int coin = ScoreManager.Instance.GetCoinBalance();
        Assert.True(coin < 25);
        Assert.Contains("Broadsword\n<color=#CE3E3E>25</color> Coin", host.Run("look"));

        Use(host, 1, 5, "Up");
        Assert.Equal((1, 5), (Player().mapNode.x, Player().mapNode.y));
        Assert.Equal(coin, ScoreManager.Instance.GetCoinBalance());
        Assert.Equal("broadsword", At<FieldItem>(1, 4).itemId);
        Assert.Contains("Not enough coins!", host.Run("look"));

        // the coins of the ad button the shortage shows
        host.Run("click adAndCoinButton");
        Key(host, "Up");
        Assert.Equal(("broadsword", coin + 100 - 25), (Pm().prm.weaponSlot.itemId, ScoreManager.Instance.GetCoinBalance()));
        // the dagger it replaced lies where the craft item was
        Assert.Equal(new[] { "dagger" }, Pm().om.GetObjectsFromDic(new MapNode(1, 4)).Select(o => o.GetComponent<FieldItem>().itemId));
        // the other prices are shown again against the new balance
        Assert.Contains("Iron Helmet\n<color=#92CE3E>20</color> Coin", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The first quest is one shrine prayer; praying completes it at 1/1 for 30 quest score. About
    /// 3 s later a new quest shows at 0 of its goal, with the goal formatted into its translated
    /// text.
    /// </summary>
    [Fact]
    public void A_run_gets_a_quest_the_matching_deed_completes_it_for_its_score_and_a_new_one_follows()
    {
        Host host = Town();
        Assert.Equal(("shrine", 0), (QuestManager.Instance.questId, QuestManager.Instance.questValue));
        Assert.Contains("Pray at 1 shrine\n0/1", host.Run("look"));

        Use(host, 6, 6, "Right");
        Assert.Contains("Pray at 1 shrine\n1/1", host.Run("look"));
        Assert.Equal(30, ScoreManager.Instance.scoreData.questScore);

        host.Run("wait 3");
        QuestManager quest = QuestManager.Instance;
        Assert.Equal(0, quest.questValue);
        Assert.Contains(string.Format(LanguageManager.Instance.GetTranslate("quest_" + quest.questId), quest.questGoal[quest.questId]) + "\n0/" + quest.questGoal[quest.questId], host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }
}
