// The player's actions in a run: melee and ranged attacks through the attack clip event and
// the engine's physics, weapon wear, ammunition and reload, items and slots, potion and bomb.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zentabex;

/// <summary>
/// Each test starts a run, walks the player with a path search that avoids enemies where it can,
/// acts through held input, buttons and slot clicks, then checks the enemies, slots, HUD and field
/// objects. Every test ends by requiring EngineHost.Errors to be empty.
/// </summary>
public class PlayerActionTests
{
    /// <summary>
    /// Host commands that press the arrow key for each direction.
    /// </summary>
    static readonly Dictionary<Direction, string> keys = new Dictionary<Direction, string>
    {
        [Direction.Up] = "key UpArrow", [Direction.Right] = "key RightArrow", [Direction.Down] = "key DownArrow", [Direction.Left] = "key LeftArrow"
    };

    /// <summary>
    /// Host commands that click the d-pad button for each direction.
    /// </summary>
    static readonly Dictionary<Direction, string> dpadButtons = new Dictionary<Direction, string>
    {
        [Direction.Up] = "click arrowUpButton", [Direction.Right] = "click arrowRightButton", [Direction.Down] = "click arrowDownButton", [Direction.Left] = "click arrowLeftButton"
    };

    /// <summary>How WalkTo steps: arrow keys, or the d-pad buttons in d-pad mode.</summary>
    static Dictionary<Direction, string> moves = keys;

    /// <summary>
    /// UnityEngine.Object is spelled out because using System makes a bare Object ambiguous with
    /// System.Object.
    /// </summary>
    static PlayManager Pm()
    {
        return UnityEngine.Object.FindObjectOfType<PlayManager>();
    }

    static Player Player()
    {
        return Pm().prm.player;
    }

    /// <summary>
    /// Optionally clicks the coin-ad button and picks a character on the menu before StartRun. The
    /// 3 s wait comes first so the menu buttons can be clicked.
    /// </summary>
    static Host Run(string character = null, bool adCoins = false)
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        if (adCoins)
            host.Run("click coinWithAdButton");
        if (character != null)
        {
            host.Run("click characterSelect");
            host.Run("click character_" + character);
            host.Run("click selectCharacterButton");
        }
        TestGame.StartRun(host);
        return host;
    }

    /// <summary>True when an enemy that notices the player (sight, cells across plus along) would notice a player there, give or take margin.</summary>
    static bool Watched(int x, int y, int margin)
    {
        // Uses Manhattan distance against sight plus margin. For example, an enemy at (2,12) with
        // sight 3 and margin 0 watches (4,11), since 2 + 1 = 3. Null, dead and sightless enemies
        // are ignored.
        return Pm().em.spawnedEnemyList.Any(e => e != null && !e.dead && e.data.sight > 0
            && Math.Abs(e.mapNode.x - x) + Math.Abs(e.mapNode.y - y) <= e.data.sight + margin);
    }

    /// <summary>Arrow keys along a shortest path over empty cells until goal holds (the goal cell may
    /// hold anything walkable), out of the enemies' sight where there is such a way, else over items.</summary>
    static void WalkTo(Host host, Func<int, int, bool> goal)
    {
        // Searches again before every step, so moving enemies are taken into account. A goal that
        // already holds returns without pressing anything.
        for (int step = 0; step < 80; step++)
        {
            MapNode start = Player().mapNode;
            if (goal(start.x, start.y))
                return;
            // Tries three searches in order: empty unwatched cells, then empty cells, then also
            // cells holding items. Each search is used only when the one before it finds no path.
            Direction? d = FirstStep(goal, true, false) ?? FirstStep(goal, false, false) ?? FirstStep(goal, false, true);
            Assert.True(d != null, "no way there from " + start.x + "," + start.y);
            host.Run(moves[d.Value]);
            host.Run("wait 0.3");
        }
        // Reached only when 80 steps pass without the goal holding.
        Assert.Fail("did not arrive");
    }

    /// <summary>
    /// Searches breadth-first like StepToward, but tests the goal when a neighbour is reached. So
    /// the start cell is never the goal here; WalkTo checks that case itself. Neighbour order (up,
    /// right, down, left) decides between equal paths.
    /// </summary>
    static Direction? FirstStep(Func<int, int, bool> goal, bool unseen, bool overItems)
    {
        Map map = Pm().mm.map;
        MapNode start = Player().mapNode;
        Dictionary<(int, int), (int, int)> from = new Dictionary<(int, int), (int, int)> { [(start.x, start.y)] = (start.x, start.y) };
        Queue<(int x, int y)> queue = new Queue<(int x, int y)>(new[] { (start.x, start.y) });
        while (queue.Count > 0)
        {
            (int x, int y) cell = queue.Dequeue();
            foreach ((int x, int y) next in new[] { (cell.x, cell.y - 1), (cell.x + 1, cell.y), (cell.x, cell.y + 1), (cell.x - 1, cell.y) })
            {
                // Terrain values above 8 count as impassable here, instead of reading a walkable
                // grid.
                if (next.x < 0 || next.y < 0 || next.x >= map.width || next.y >= map.height || from.ContainsKey(next) || map.terrain[next.x, next.y] > 8)
                    continue;
                bool isGoal = goal(next.x, next.y);
                int code = map.objects[next.x, next.y];
                // && binds tighter than ||. A non-goal cell is skipped when its code is not empty
                // (unless items are allowed and it holds one), or when unwatched cells are
                // required and it is watched. A goal cell is accepted whatever its code.
                if (!isGoal && (code != (int)MapObjectType.empty && !(overItems && code == (int)MapObjectType.item) || unseen && Watched(next.x, next.y, 0)))
                    continue;
                from[next] = cell;
                if (isGoal)
                {
                    (int x, int y) first = next;
                    while (from[first] != (start.x, start.y))
                        first = from[first];
                    // y grows downward, so a larger y gives Down.
                    return first.x > start.x ? Direction.Right : first.x < start.x ? Direction.Left : first.y > start.y ? Direction.Down : Direction.Up;
                }
                // Goal cells return above and are never enqueued.
                queue.Enqueue(next);
            }
        }
        // Null when no path exists under these constraints, letting WalkTo try the next, looser
        // search.
        return null;
    }

    /// <summary>Walks to the nearest cell well out of the enemies' sight with nothing to hit around it.</summary>
    static void WalkToQuiet(Host host)
    {
        Map map = Pm().mm.map;
        // Keeps a margin of 3 beyond any enemy's sight. Each of the four neighbours must be off
        // the map or not nonstandable, so a swing there hits no box or similar thing.
        WalkTo(host, (x, y) => !Watched(x, y, 3) && new[] { (x, y - 1), (x + 1, y), (x, y + 1), (x - 1, y) }
            .All(n => n.Item1 < 0 || n.Item2 < 0 || n.Item1 >= map.width || n.Item2 >= map.height || map.objects[n.Item1, n.Item2] != (int)MapObjectType.nonstandable));
    }

    static void WalkTo(Host host, int x, int y)
    {
        WalkTo(host, (cx, cy) => cx == x && cy == y);
    }

    static Enemy EnemyAt(int x, int y)
    {
        // Single throws when no enemy, or more than one, stands on the cell. A test therefore
        // fails early if the mushroom has moved.
        return Pm().em.spawnedEnemyList.Single(e => e.mapNode.x == x && e.mapNode.y == y);
    }

    static T[] ThingsAt<T>(int x, int y) where T : Component
    {
        // Drops destroyed entries and objects without a T component.
        return Pm().om.GetObjectsFromDic(new MapNode(x, y)).Where(o => o != null).Select(o => o.GetComponent<T>()).Where(t => t != null).ToArray();
    }

    /// <summary>The ammunition on the capacity HUD: | a shot left, . a spent one.</summary>
    static string Ammo()
    {
        // includeInactive true counts hidden slots too. A slot reads as a shot left only when its
        // image colour equals its activeColor.
        return string.Concat(Player().capacityHUD.GetComponentsInChildren<ProjectileSlot>(true)
            .Select(s => s.projectileImage.color.Equals(s.activeColor) ? "|" : "."));
    }

    static void Swing(Host host)
    {
        // Holding for 0.3 s swings, and the 0.5 s wait lets the swing finish.
        host.Run("hold 0.3");
        host.Run("wait 0.5");
    }

    [Fact]
    public void Holding_toward_an_enemy_swings_the_dagger_and_kills_it()
    {
        Host host = Run();
        // the stage's mushroom stays where the map puts it
        Enemy mushroom = EnemyAt(2, 12);
        // (2,11) is the cell right above the mushroom.
        WalkTo(host, 2, 11);
        // The mushroom's cell blocks the step, so DownArrow only turns the player toward it.
        host.Run("key DownArrow");
        host.Run("wait 0.3");
        Assert.Equal(Direction.Down, Player().direction);

        Swing(host);

        // A destroyed enemy compares equal to null through Unity's overloaded ==. Otherwise its
        // dead flag must be set.
        Assert.True(mushroom == null || mushroom.dead);
        Assert.Equal("attack_sword", Player().animator.lastTrigger);
        // One swing costs one point of durability: 20 to 19.
        Assert.Equal(19, Pm().prm.weaponSlot.durability);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Nothing left to hit on that cell: no live enemy, no box.</summary>
    static bool Gone(int x, int y)
    {
        // Destroyed enemies and dead ones both count as gone.
        return !Pm().em.spawnedEnemyList.Any(e => e != null && !e.dead && e.mapNode.x == x && e.mapNode.y == y) && ThingsAt<Box>(x, y).Length == 0;
    }

    [Fact]
    public void In_dpad_mode_the_attack_button_swings_the_dagger_at_the_enemy_faced()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        host.Run("click settingButton");
        host.Run("click controlButton");
        host.Run("click control_dpad");
        host.Run("click settingBackButton");
        TestGame.StartRun(host);
        Enemy mushroom = EnemyAt(2, 12);
        // moves is static and shared by all tests, so the finally puts the arrow keys back even
        // when the walk fails.
        moves = dpadButtons;
        try
        {
            WalkTo(host, 2, 11);
        }
        finally
        {
            moves = keys;
        }
        // The d-pad button toward the mushroom turns the player to face it.
        host.Run("click arrowDownButton");
        host.Run("wait 0.3");

        host.Run("click attackButton");
        host.Run("wait 0.5");

        Assert.True(mushroom == null || mushroom.dead);
        Assert.Equal(19, Pm().prm.weaponSlot.durability);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_bow_shot_flies_to_what_stands_two_cells_ahead_and_the_hud_counts_down()
    {
        Host host = Run("marco");
        Map map = Pm().mm.map;
        Assert.Equal("|||", Ammo());

        // the mushroom that stays put, or a box, from a free cell two away, the cell between free
        // and no other enemy watching; the last step turns the player to face it
        (int x, int y, int dy, int tx, int ty) shot = new[] { (2, 10, 1, 2, 12), (2, 14, -1, 2, 12), (1, 12, -1, 1, 10), (7, 12, -1, 7, 10), (4, 8, 1, 4, 10) }
            .First(c => new[] { -1, 0, 1 }.All(i => map.objects[c.Item1, c.Item2 + i * c.Item3] == (int)MapObjectType.empty && !Watched(c.Item1, c.Item2 + i * c.Item3, 0)));
        // Walks to the cell behind the shooting cell, so the last step lands on it facing the
        // target.
        WalkTo(host, shot.x, shot.y - shot.dy);
        host.Run("key " + (shot.dy > 0 ? "DownArrow" : "UpArrow"));
        host.Run("wait 0.3");
        Assert.Equal((shot.x, shot.y), (Player().mapNode.x, Player().mapNode.y));

        host.Run("hold 0.3");
        Projectile arrow = null;
        // Polls up to 30 times at 0.02 s until a Projectile exists.
        for (int frame = 0; frame < 30 && arrow == null; frame++)
        {
            host.Run("wait 0.02");
            arrow = UnityEngine.Object.FindObjectOfType<Projectile>();
        }
        // the arrow starts on the free cell in front and reaches the target in flight
        Assert.NotNull(arrow);
        // The target is still there while the arrow flies.
        Assert.False(Gone(shot.tx, shot.ty));
        host.Run("wait 0.5");

        Assert.True(Gone(shot.tx, shot.ty));
        Assert.True(arrow == null);
        Assert.Equal(2, Player().remainProjectile);
        Assert.Equal("||.", Ammo());
        // A bow shot wears the bow by one, like a dagger swing.
        Assert.Equal(19, Pm().prm.weaponSlot.durability);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_last_arrow_starts_a_reload_that_refills_after_three_seconds()
    {
        Host host = Run("marco");
        // A quiet cell, so the shots hit nothing and no enemy comes near.
        WalkToQuiet(host);
        // Three swings spend all three arrows.
        for (int i = 0; i < 3; i++)
            Swing(host);
        Assert.Equal(0, Player().remainProjectile);
        Assert.True(Player().isProjectileReloading);
        Assert.Equal("...", Ammo());
        Assert.Equal("reloading", Player().capacityHUD.animator.lastTrigger);

        // no shot while reloading
        Swing(host);
        // 17 = 20 − 3: the swing during the reload fired nothing and cost nothing.
        Assert.Equal(17, Pm().prm.weaponSlot.durability);

        // The fourth Swing's 0.8 s plus this 2 s, after the end of the third Swing, cover the
        // three-second reload.
        host.Run("wait 2");
        Assert.Equal(3, Player().remainProjectile);
        Assert.False(Player().isProjectileReloading);
        Assert.Equal("|||", Ammo());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_dagger_worn_out_by_use_breaks_and_the_fist_remains()
    {
        Host host = Run();
        WalkToQuiet(host);
        // Twenty swings at one point each take the dagger from 20 durability to 0.
        for (int i = 0; i < 20; i++)
            Swing(host);

        PlayerManager prm = Pm().prm;
        Assert.Equal(ItemType.none, prm.weaponSlot.itemType);
        Assert.False(prm.weaponSlot.isLocked);
        Assert.Equal(WeaponType.fist, Player().weapon.weaponType);
        Assert.False(Player().animator.GetBool("isEquipped"));
        // Bare-handed, the attack grid holds one cell.
        Assert.Single(prm.attackGrid);
        Assert.False(Pm().pum.equipSlots[0].itemImage.enabled);

        // the fist still swings
        Swing(host);
        Assert.Equal(ItemType.none, prm.weaponSlot.itemType);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Slot_info_lock_and_junk_and_a_coin_and_the_dagger_picked_up_after_a_step()
    {
        Host host = Run();
        PlayUIManager pum = Pm().pum;
        PlayerManager prm = Pm().prm;

        // the stage's yellow coin, worth 1
        int coins = ScoreManager.Instance.GetCoinBalance();
        // The stage's yellow coin lies at (5,16).
        WalkTo(host, 5, 16);
        Assert.Equal(coins + 1, ScoreManager.Instance.GetCoinBalance());

        host.Run("click EquipSlot0");
        Assert.True(pum.isInfoPanelActive);
        Assert.Equal((SlotType.EquipmentSlot, 0), (pum.lastSelectSlotType, pum.lastSelectSlotIndex));
        Assert.Contains("Durability 20/20", pum.infoDesc.text);

        // While locked, junking leaves the dagger in place.
        host.Run("click slotLockButton");
        Assert.True(prm.weaponSlot.isLocked);
        Assert.Equal(pum.lockedSprite, pum.slotLockButtonImage.sprite);
        host.Run("click junkItemButton");
        Assert.Equal("dagger", prm.weaponSlot.itemId);

        // Once unlocked, junking drops the dagger onto the player's cell, (5,16), and closes the
        // panel.
        host.Run("click slotLockButton");
        host.Run("click junkItemButton");
        Assert.Equal(ItemType.none, prm.weaponSlot.itemType);
        Assert.False(pum.isInfoPanelActive);
        Assert.Equal("dagger", ThingsAt<FieldItem>(5, 16).Single().itemId);

        // Stepping off and back onto (5,16) picks the dagger up again with its 20 durability.
        host.Run("key DownArrow");
        host.Run("wait 0.3");
        host.Run("key UpArrow");
        host.Run("wait 0.3");
        Assert.Equal("dagger", prm.weaponSlot.itemId);
        Assert.Equal(20, prm.weaponSlot.durability);
        Assert.Empty(ThingsAt<FieldItem>(5, 16));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void In_town_a_potion_stacks_a_sword_swaps_out_the_dagger_a_locked_slot_refuses_it_and_a_bomb_hurts()
    {
        // The ad coins give a balance that covers the 25-coin sword.
        Host host = Run(adCoins: true);
        // Row 0 is the exit. The 1.5 s wait lets the town load.
        WalkTo(host, (x, y) => y == 0);
        host.Run("wait 1.5");
        Assert.Equal(StageType.town, Pm().currentStageData.stageType);
        PlayerManager prm = Pm().prm;

        int potions = prm.instantSlots[0].quantity;
        // The potion at (5,4) stacks into the first instant slot.
        WalkTo(host, 5, 4);
        Assert.Equal(("potion_hp", potions + 1), (prm.instantSlots[0].itemId, prm.instantSlots[0].quantity));

        int coins = ScoreManager.Instance.GetCoinBalance();
        // The sword at (1,4) costs 25 and takes the weapon slot. The dagger it replaces lands on
        // the same cell with durability 20 and not marked as a craft item.
        WalkTo(host, 1, 4);
        Assert.Equal(coins - 25, ScoreManager.Instance.GetCoinBalance());
        Assert.Equal("broadsword", prm.weaponSlot.itemId);
        FieldItem dagger = ThingsAt<FieldItem>(1, 4).Single();
        Assert.Equal(("dagger", 20, false), (dagger.itemId, dagger.durability, dagger.isCraftItem));

        host.Run("click EquipSlot0");
        // With the weapon slot locked, stepping back onto the dagger leaves it lying there.
        host.Run("click slotLockButton");
        host.Run("key DownArrow");
        host.Run("wait 0.3");
        host.Run("key UpArrow");
        host.Run("wait 0.3");
        Assert.Equal((1, 4), (Player().mapNode.x, Player().mapNode.y));
        Assert.Equal("broadsword", prm.weaponSlot.itemId);
        Assert.Single(ThingsAt<FieldItem>(1, 4));

        // no enemies in town: a bomb at the player's feet is all that hurts
        int health = Player().health;
        host.Run("click InstantSlot1");
        // The bomb goes off at the player's feet within the 2.1 s and takes 3 health.
        host.Run("wait 2.1");
        Assert.Equal(health - 3, Player().health);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_potion_heals_and_a_bomb_blows_up_the_box_and_the_mushroom_beside_it()
    {
        // the leather armor's hp is not filled at the start
        Host host = Run("marco");
        // Health starts at 4 while buffedHp is 6.
        Assert.Equal((4, 6), (Player().health, Player().buffedHp));
        // The potion raises health to 6 and leaves one of the two potions.
        host.Run("click InstantSlot0");
        Assert.Equal(6, Player().health);
        Assert.Equal(1, Pm().prm.instantSlots[0].quantity);

        // the box in the corner, beside the mushroom that stays put; the player steps out of reach
        Enemy mushroom = EnemyAt(2, 12);
        // (1,11) is beside the box at (1,10). The bomb is dropped here.
        WalkTo(host, 1, 11);
        host.Run("click InstantSlot1");
        Assert.Equal(1, Pm().prm.instantSlots[1].quantity);
        // Walks until the player is outside the 3×3 square around the bomb's cell (Chebyshev
        // distance above 1).
        WalkTo(host, (x, y) => Math.Max(Math.Abs(x - 1), Math.Abs(y - 11)) > 1);
        // The box is still there before the blast.
        Assert.Single(ThingsAt<Box>(1, 10));
        // After 2 s the bomb has gone off, removing the box and the mushroom, and the Bomb object
        // is gone.
        host.Run("wait 2");

        Assert.Empty(ThingsAt<Box>(1, 10));
        Assert.True(mushroom == null || mushroom.dead);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Bomb>());
        Assert.Empty(EngineHost.Errors);
    }
}
