// The play scene builds a stage from its map data and the seed, and the player walks and
// turns on it by keys, swipes and the d-pad.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zentabex;

/// <summary>
/// Each test boots a fresh game with TestGame.Boot and drives it through host commands (keys,
/// swipes, clicks, waits). It then reads the PlayManager's managers directly to check positions,
/// map codes and spawned objects. Every test ends by requiring EngineHost.Errors to be empty.
/// </summary>
public class PlaySceneTests
{
    /// <summary>
    /// Looks the PlayManager up on every call instead of caching it, so the helpers still reach the
    /// live one after a second Boot within the same test, as the seed test does.
    /// </summary>
    static PlayManager Pm()
    {
        return Object.FindObjectOfType<PlayManager>();
    }

    /// <summary>
    /// The player is reached through the PlayerManager (prm) of the current PlayManager.
    /// </summary>
    static Player Player()
    {
        return Pm().prm.player;
    }

    /// <summary>
    /// Raw object code of one cell, indexed [x, y] with x across the map width and y down its
    /// height, the same order Layout and StepToward use.
    /// </summary>
    static int Code(int x, int y)
    {
        return Pm().mm.map.objects[x, y];
    }

    /// <summary>
    /// Compares position and facing as one tuple, so a failure message shows all three values at
    /// once.
    /// </summary>
    static void AssertAt(int x, int y, Direction direction)
    {
        Assert.Equal((x, y, direction), (Player().mapNode.x, Player().mapNode.y, Player().direction));
        // Also requires the objects grid to mark this cell as the player, so a move that updates
        // the node but not the grid still fails here.
        Assert.Equal((int)MapObjectType.player, Code(x, y));
    }

    /// <summary>Where everything stands: object codes, enemies and field objects with their contents.</summary>
    static string Layout()
    {
        // Builds one line per map row of comma-joined codes, then one line per enemy as
        // id@x,y:reward, then one per field object. Order follows list and dictionary enumeration,
        // so two equal strings also mean the same spawn order.
        PlayManager pm = Pm();
        List<string> parts = new List<string>();
        for (int y = 0; y < pm.mm.map.height; y++)
            parts.Add(string.Join(",", Enumerable.Range(0, pm.mm.map.width).Select(x => Code(x, y))));
        parts.AddRange(pm.em.spawnedEnemyList.Select(e => $"{e.data.enemyId}@{e.mapNode.x},{e.mapNode.y}:{e.rewardItemId}"));
        // spawnedObjectDic is keyed by column, then row, and each cell holds a list. Box, Tree and
        // FieldItem are each looked up with ?., so a missing component adds an empty string. An
        // object with none of the three prints as just name@x,y:.
        foreach (var column in pm.om.spawnedObjectDic)
            foreach (var cell in column.Value)
                foreach (GameObject o in cell.Value)
                    parts.Add($"{o.name}@{column.Key},{cell.Key}:{o.GetComponent<Box>()?.contents}{o.GetComponent<Zentabex.Tree>()?.contents}{o.GetComponent<FieldItem>()?.itemId}");
        return string.Join("\n", parts);
    }

    /// <summary>One arrow key toward the nearest cell matching goal, round whatever blocks the way.</summary>
    static bool StepToward(Host host, System.Func<int, int, bool> goal)
    {
        // Breadth-first search from the player's cell. from maps each reached cell to the cell it
        // was reached from, and the start maps to itself, which marks where the walk back stops.
        PlayManager pm = Pm();
        Map map = pm.mm.map;
        MapNode start = Player().mapNode;
        Dictionary<(int, int), (int, int)> from = new Dictionary<(int, int), (int, int)> { [(start.x, start.y)] = (start.x, start.y) };
        Queue<(int x, int y)> queue = new Queue<(int, int)>(new[] { (start.x, start.y) });
        while (queue.Count > 0)
        {
            (int x, int y) cell = queue.Dequeue();
            // The goal is tested on dequeue, so the start cell itself can match. In that case the
            // walk-back loop never runs, cell stays equal to start, and the key chain falls
            // through to DownArrow.
            if (goal(cell.x, cell.y))
            {
                // Walks the chain back until cell is the neighbour of start, which is the first
                // step of a shortest path.
                while (from[cell] != (start.x, start.y))
                    cell = from[cell];
                // Smaller y is up on screen. For example, from (4,19) a first cell of (4,18) gives
                // UpArrow, the same step the scene tests make by pressing UpArrow from the start.
                string key = cell.x > start.x ? "RightArrow" : cell.x < start.x ? "LeftArrow" : cell.y < start.y ? "UpArrow" : "DownArrow";
                host.Run("key " + key);
                // A step takes 0.3 s to settle in these tests, so the next search starts from the
                // new cell.
                host.Run("wait 0.3");
                return true;
            }
            // Neighbour order (right, left, down, up) decides between equally short paths, and so
            // which key is pressed first.
            foreach ((int x, int y) next in new[] { (cell.x + 1, cell.y), (cell.x - 1, cell.y), (cell.x, cell.y + 1), (cell.x, cell.y - 1) })
            {
                // Skips cells off the map, cells already reached, and cells the map flags as not
                // walkable.
                if (next.x < 0 || next.y < 0 || next.x >= map.width || next.y >= map.height || from.ContainsKey(next) || !map.walkable[next.x, next.y])
                    continue;
                // walkable is only refreshed by some moves, so the codes decide; traps hurt
                if (Code(next.x, next.y) == (int)MapObjectType.enemy || pm.om.GetObjectsFromDic(new MapNode(next.x, next.y)).Any(o => o != null && o.GetComponent<Trap>() != null))
                    continue;
                // Recording the parent before enqueueing marks the cell as reached, so each cell
                // enters the queue at most once.
                from[next] = cell;
                queue.Enqueue(next);
            }
        }
        // False when no reachable cell matches. The caller turns that into a failed assertion.
        return false;
    }

    static Host Tutorial()
    {
        // a fresh player's start button runs the tutorial first
        Host host = TestGame.Boot();
        // The waits give the boot and the tutorial stage time to come up before the caller
        // inspects the scene.
        host.Run("wait 3");
        host.Run("click startButton");
        host.Run("wait 1.2");
        return host;
    }

    [Fact]
    public void A_run_builds_stage_1_with_the_start_gear_and_the_hud()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        PlayManager pm = Pm();

        Assert.Equal(1, pm.currentStageData.stageNumber);
        // The stage 1 map is 9 cells wide and 30 rows tall.
        Assert.Equal((9, 30), (pm.mm.map.width, pm.mm.map.height));
        AssertAt(4, 19, Direction.Up);
        Assert.Equal(new[] { 0, 1, 2 }, pm.mm.renderedSectors.Keys.OrderBy(k => k));
        // 90 = 9 columns × 10 rows: one Block per cell of sector 0, since sectors here span 10
        // rows each (row 20 starts sector 2).
        Assert.Equal(90, pm.mm.renderedSectors[0].GetComponentsInChildren<Block>().Length);

        // the typed repository models, which Player and the info panel cast to
        Assert.Equal("dagger", ((WeaponModel)pm.prm.weaponSlot.itemData).itemId);
        Assert.Equal(20, pm.prm.weaponSlot.durability);
        Assert.IsType<ToolModel>(pm.prm.toolSlot.itemData);
        // An empty instant slot prints as " 0": no item id and a quantity of 0.
        Assert.Equal(new[] { "potion_hp 2", "bomb 2", " 0" }, pm.prm.instantSlots.Select(s => s.itemId + " " + s.quantity));
        Assert.Equal("dagger(Clone)", Player().hand[0].GetChild(0).name);
        // The dagger start shows no ammunition HUD. The bow start in the last test expects it
        // active.
        Assert.False(Player().capacityHUD.gameObject.activeSelf);

        string look = host.Run("look");
        Assert.Contains("hp 6/6, hearts 3", look);
        Assert.Contains("slots: dagger 20, axe 20, -, -, - | -, -, -, - | potion_hp x2, bomb x2, -", look);
        Assert.Contains("Stage 1\nNormal", look);
        Assert.Contains(QuestManager.Instance.questValue + "/" + QuestManager.Instance.questGoal[QuestManager.Instance.questId], look);
        Assert.Equal("0", pm.pum.scoreText.text);
        Assert.Equal("0", pm.pum.coinText.text);
        // PlayerPrefs key startstage1 holds the stage this run started on. The tutorial test
        // expects it unset, and the boss test expects 2.
        Assert.Equal(1, PlayerPrefs.GetInt("startstage1", 0));

        // 4 enemies from the map and enemyCount 2 more above the start sector, each with its own data
        Assert.Equal(6, pm.em.spawnedEnemyList.Count);
        Assert.All(pm.em.spawnedEnemyList, e => Assert.Equal((int)MapObjectType.enemy, Code(e.mapNode.x, e.mapNode.y)));
        // Skip(4) assumes the four map enemies come first in the list. The two extra ones must lie
        // in rows 0–9, which is sector 0, above the start in sector 1.
        Assert.All(pm.em.spawnedEnemyList.Skip(4), e => Assert.True(e.mapNode.y < 10));
        // No spawned enemy's data may equal the repository entry for its id.
        Assert.DoesNotContain(pm.em.spawnedEnemyList, e => e.data == RepositoryManager.Instance.enemyDictionary[e.data.enemyId]);
        // A spawned slime starts with the hp from the repository data.
        Assert.Equal(RepositoryManager.Instance.enemyDictionary["slime"].hp, pm.em.spawnedEnemyList.First(e => e.data.enemyId == "slime").health);

        // things from the map: a chest with its contents, a box under its tag, a blank slot drawn from the rock table
        Assert.Equal("coin_blue", pm.om.GetObjectsFromDic(new MapNode(7, 2))[0].GetComponent<Chest>().contents);
        Assert.Equal("Box", pm.om.GetObjectsFromDic(new MapNode(4, 10))[0].tag);
        Assert.Contains(pm.om.GetObjectsFromDic(new MapNode(6, 26))[0].GetComponent<Rock>().thingId, new[] { "rock", "rock_iron" });
        // The box's cell is coded nonstandable in the objects grid, not as an item or an enemy.
        Assert.Equal((int)MapObjectType.nonstandable, Code(4, 10));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_same_seed_builds_the_same_layout_again()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        string first = Layout();
        Assert.Equal("", GameManager.Instance.currentSeed);

        // A second Boot and StartRun must reproduce the whole Layout string, enemy rewards and
        // chest, tree and item contents included. So the random draws must repeat.
        host = TestGame.Boot();
        TestGame.StartRun(host);
        Assert.Equal(first, Layout());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_tutorial_builds_without_gear_and_keeps_no_start_stage()
    {
        Tutorial();
        PlayManager pm = Pm();

        Assert.Equal(-100, pm.currentStageData.stageNumber);
        AssertAt(4, 16, Direction.Up);
        // Every equipment slot and every instant slot is empty in the tutorial.
        Assert.All(pm.prm.equipmentSlots.Concat(pm.prm.instantSlots), s => Assert.Equal(ItemType.none, s.itemType));
        Assert.Equal(6, Player().health);
        Assert.Equal(3, pm.pum.hearts.Count);
        Assert.True(pm.pum.skipTutorialPanel.gameObject.activeInHierarchy);
        Assert.Equal("ui_endrun", pm.pum.giveUpOnPauseButton.GetComponent<LanguageComponent>().key);
        // The key was never written, so the -1 default comes back.
        Assert.Equal(-1, PlayerPrefs.GetInt("startstage1", -1));
        Assert.Equal(new[] { 0, 1, 2 }, pm.mm.renderedSectors.Keys.OrderBy(k => k));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_boss_stage_builds_its_boss_and_keeps_the_start_stage()
    {
        Host host = TestGame.Boot();
        // The extra argument starts the run at stage 2, which this test expects to be the boss
        // stage.
        TestGame.StartRun(host, 2);
        PlayManager pm = Pm();

        Assert.Equal(StageType.boss, pm.currentStageData.stageType);
        Enemy boss = pm.em.spawnedEnemyList.Single(e => e.isBoss);
        Assert.Equal(("dragon", 4, 5), (boss.data.enemyId, boss.mapNode.x, boss.mapNode.y));
        // normal difficulty: the data's hp plus 4, and a crowned health bar
        Assert.Equal(6, boss.health);
        Assert.True(boss.healthHUD.crown.gameObject.activeSelf);
        Assert.IsType<Door>(pm.om.GetObjectsFromDic(new MapNode(4, 2))[0].GetComponent<FieldThing>());
        // The stage the run started on, 2, is stored under startstage1.
        Assert.Equal(2, PlayerPrefs.GetInt("startstage1", 0));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Clearing_stage_1_leads_to_the_town_with_the_gear_carried_over()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);

        // At most 60 steps, each one cell toward row 0. The loop stops as soon as the stage number
        // is no longer 1.
        for (int step = 0; step < 60 && Pm().currentStageData.stageNumber == 1; step++)
        {
            Assert.True(StepToward(host, (x, y) => y == 0), "no way to the exit");
            // On row 0, an extra 1.5 s lets the stage change happen before the next search.
            if (Player().mapNode.y == 0)
                host.Run("wait 1.5");
        }
        PlayManager pm = Pm();

        Assert.Equal(StageType.town, pm.currentStageData.stageType);
        // After clearing stage 1, the next battle stage is 2.
        Assert.Equal(2, GameManager.Instance.nextBattleStageNumber);
        AssertAt(4, 16, Direction.Up);
        Assert.Equal("dagger", pm.prm.weaponSlot.itemId);
        // Counts craft items over every cell's list. The ?. with == true counts objects without a
        // FieldItem as false rather than failing.
        Assert.Equal(12, pm.om.spawnedObjectDic.Values.SelectMany(c => c.Values).SelectMany(l => l).Count(o => o.GetComponent<FieldItem>()?.isCraftItem == true));
        Assert.IsType<NPC>(pm.om.GetObjectsFromDic(new MapNode(1, 6))[0].GetComponent<FieldThing>());
        Assert.Empty(pm.em.spawnedEnemyList);
        Assert.Contains("Town", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Keys_and_swipes_step_the_codes_follow_sectors_render_and_the_camera_follows()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        PlayManager pm = Pm();

        host.Run("key UpArrow");
        host.Run("wait 0.3");
        AssertAt(4, 18, Direction.Up);
        // The step upward leaves (4,19) coded as empty, so the old cell is released.
        Assert.Equal((int)MapObjectType.empty, Code(4, 19));

        // 19 -> 20 crosses into sector 2: sector 0 goes, and comes back on the way up
        Transform sector0 = pm.mm.renderedSectors[0];
        // Each swipe down is one step: (4,18) to (4,19), then to (4,20).
        host.Run("swipe down");
        host.Run("wait 0.3");
        host.Run("swipe down");
        host.Run("wait 0.3");
        AssertAt(4, 20, Direction.Down);
        Assert.Equal(new[] { 1, 2 }, pm.mm.renderedSectors.Keys.OrderBy(k => k));
        // The transform is a destroyed Unity object. Unity's overloaded == makes it compare equal
        // to null.
        Assert.True(sector0 == null);
        // Stepping back to (4,19) re-enters sector 1 and renders sector 0 again.
        host.Run("swipe up");
        host.Run("wait 0.3");
        Assert.Equal(new[] { 0, 1, 2 }, pm.mm.renderedSectors.Keys.OrderBy(k => k));

        host.Run("key RightArrow");
        // The longer wait gives the camera time to catch up with the player.
        host.Run("wait 1");
        AssertAt(5, 19, Direction.Right);
        // Rows grow toward smaller z: row 19 of this 30-row map sits at z 10.
        Assert.Equal(new Vector3(5, 0, 10), Player().transform.position);
        // the camera follows across, and stays inside its bounds (z at least 14)
        Assert.InRange(pm.cc.transform.position.x, 4.95f, 5.05f);
        Assert.Equal(14f, pm.cc.transform.position.z);

        // a bomb's shake, and a hit on the player while it lasts: the camera settles where it was
        Vector3 rest = pm.cc.mainCamera.transform.localPosition;
        // The second shake starts 0.1 s into the first. Both are over by 0.1 + 0.3 = 0.4 s, well
        // inside the 0.6 s waited in total.
        pm.cc.Shake(0.1f, 0.3f);
        host.Run("wait 0.1");
        pm.cc.Shake(0.05f, 0.3f);
        host.Run("wait 0.5");
        Assert.Equal(rest, pm.cc.mainCamera.transform.localPosition);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_second_key_during_a_step_is_ignored()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);

        host.Run("key UpArrow");
        // No wait follows the first key, so the second key arrives while the step is still
        // running.
        Assert.True(Player().isCharacterMoving);
        host.Run("key UpArrow");
        host.Run("wait 0.3");
        // Ending at (4,18) and not (4,17) shows the second key was dropped.
        AssertAt(4, 18, Direction.Up);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void An_enemy_a_thing_and_a_wall_turn_the_player_in_place()
    {
        Host host = Tutorial();
        PlayManager pm = Pm();

        // Eleven steps up from the tutorial start (4,16) reach row 16 − 11 = 5.
        for (int i = 0; i < 11; i++)
        {
            host.Run("key UpArrow");
            host.Run("wait 0.3");
        }
        AssertAt(4, 5, Direction.Up);

        // the mushroom at (4,4)
        host.Run("key UpArrow");
        host.Run("wait 0.3");
        // The enemy at (4,4) turns the player without moving them, and its cell stays coded as an
        // enemy.
        AssertAt(4, 5, Direction.Up);
        Assert.Equal((int)MapObjectType.enemy, Code(4, 4));

        // the box at (2,6), while the step to the same cell still takes its time
        host.Run("key LeftArrow");
        host.Run("wait 0.3");
        host.Run("key LeftArrow");
        host.Run("wait 0.3");
        host.Run("key DownArrow");
        // The move toward the box starts and takes its time, yet the player ends on the same cell.
        Assert.True(Player().isCharacterMoving);
        host.Run("wait 0.3");
        AssertAt(2, 5, Direction.Down);

        // the wall at (0,5); the move's callback puts the attack grid in front
        host.Run("key LeftArrow");
        host.Run("wait 0.3");
        host.Run("key LeftArrow");
        host.Run("wait 0.3");
        // The first left reaches (1,5). The second meets the wall and only turns the player.
        AssertAt(1, 5, Direction.Left);
        Assert.Equal(new Vector3(1, 0, 21), Player().transform.position);
        Assert.True(pm.prm.isAttackGridActive);
        // The attack grid is the single cell in front, (0,5).
        Assert.Equal(new[] { (0, 5) }, pm.prm.attackGrid.Select(n => (n.x, n.y)));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_dpad_buttons_move_and_the_arrow_keys_do_not()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        // The control pref is set before StartRun.
        GameManager.Instance.SetControlTypeToPref(ControlType.dpad);
        TestGame.StartRun(host);

        host.Run("key UpArrow");
        host.Run("wait 0.3");
        // In d-pad mode the arrow key leaves the player where they were, facing as before.
        AssertAt(4, 19, Direction.Up);
        // The host echoes a successful click as "clicked <name>".
        Assert.Equal("clicked arrowLeftButton", host.Run("click arrowLeftButton"));
        host.Run("wait 0.3");
        AssertAt(3, 19, Direction.Left);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_settings_swipe_steers_by_swipe_and_arrow_key()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        host.Run("click settingButton");
        host.Run("click controlButton");
        host.Run("click control_swipe1");
        Assert.Equal(ControlType.swipe1, GameManager.Instance.GetControlTypeFromPref());
        host.Run("click settingBackButton");
        // Two back clicks leave the control panel, then the settings, before the run starts.
        host.Run("click settingBackButton");
        TestGame.StartRun(host);

        host.Run("swipe left");
        host.Run("wait 0.3");
        // In swipe1 a swipe left steps from (4,19) to (3,19), and an arrow key also steps.
        AssertAt(3, 19, Direction.Left);
        host.Run("key UpArrow");
        host.Run("wait 0.3");
        AssertAt(3, 18, Direction.Up);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void In_swipe2_a_tap_steps_the_way_the_player_faces()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        GameManager.Instance.SetControlTypeToPref(ControlType.swipe2);
        TestGame.StartRun(host);

        host.Run("swipe left");
        host.Run("wait 0.3");
        host.Run("tap");
        host.Run("wait 0.3");
        // The swipe steps to (3,19), then the tap steps one more cell the way the player faces, to
        // (2,19).
        AssertAt(2, 19, Direction.Left);
        host.Run("key Space");
        host.Run("wait 0.3");
        // Space also steps forward, to (1,19).
        AssertAt(1, 19, Direction.Left);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_bow_start_shows_its_ammunition_and_armor_adds_hearts()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        host.Run("click characterSelect");
        host.Run("click character_marco");
        host.Run("click selectCharacterButton");
        TestGame.StartRun(host);
        Player player = Player();

        // The bow starts with three shots, one ProjectileSlot each on the HUD.
        Assert.Equal(3, player.remainProjectile);
        Assert.True(player.capacityHUD.gameObject.activeSelf);
        Assert.Equal(3, player.capacityHUD.GetComponentsInChildren<ProjectileSlot>().Length);
        Assert.Equal("leather_armor(Clone)", player.bodies[0].GetChild(0).name);
        // hp 4 and the armor's 2
        Assert.Equal((4, 3), (player.health, Pm().pum.hearts.Count));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Stepping_on_a_coin_adds_its_value_to_the_balance()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);

        foreach (string key in new[] { "UpArrow", "UpArrow", "UpArrow", "RightArrow" })
        {
            host.Run("key " + key);
            host.Run("wait 0.3");
        }
        // Three ups from (4,19) reach (4,16), and the right step lands on the coin at (5,16).
        AssertAt(5, 16, Direction.Right);
        Assert.Equal(1, ScoreManager.Instance.GetCoinBalance());
        Assert.Equal("1", Pm().pum.coinText.text);
        Assert.Empty(EngineHost.Errors);
    }
}
