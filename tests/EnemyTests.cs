// Enemies see the player, come and hit, die with their drop and bestiary entry, and the
// boss's death opens the gate.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zentabex;

public class EnemyTests
{
    static PlayManager Pm()
    {
        return UnityEngine.Object.FindObjectOfType<PlayManager>();
    }

    /// <summary>Runs "wait 0.1" until the condition holds, for at most seconds.</summary>
    static void WaitUntil(Host host, Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
            host.Run("wait 0.1");
    }

    /// <summary>Stage 1 on normal, walked up from (4,19) to (4,15): the slime of (6,14) (sight 3)
    /// sees the player there, comes to (4,14) and hits once.</summary>
    static Host SlimeHits(out Enemy slime)
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        slime = Pm().em.spawnedEnemyList.First(e => e.mapNode.x == 6 && e.mapNode.y == 14);
        for (int i = 0; i < 4; i++)
        {
            host.Run("swipe up");
            host.Run("wait 0.3");
        }
        WaitUntil(host, () => Pm().prm.player.health < 6, 5f);
        return host;
    }

    [Fact]
    public void Enemy_in_sight_comes_turns_and_hits()
    {
        Host host = SlimeHits(out Enemy slime);
        Map map = Pm().mm.map;

        Assert.Equal(5, Pm().prm.player.health);
        Assert.Equal((4, 14), (slime.mapNode.x, slime.mapNode.y));
        Assert.Equal(Direction.Down, slime.direction);
        // the map's codes and path-finding grid followed the slime
        Assert.Equal((int)MapObjectType.enemy, map.objects[4, 14]);
        Assert.False(map.walkable[4, 14]);
        Assert.Equal((int)MapObjectType.empty, map.objects[6, 14]);
        Assert.True(map.walkable[6, 14]);
        Assert.Contains(" 14 #...S...#", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Hit_while_invincible_after_damage_does_nothing()
    {
        Host host = SlimeHits(out Enemy slime);
        Player player = Pm().prm.player;

        // the slime attacks every half second, and the player is invincible for 1 s after a hit
        host.Run("wait 0.8");
        Assert.True(player.isPlayerInvincible);
        Assert.Equal(5, player.health);

        host.Run("wait 1");
        Assert.Equal(4, player.health);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Enemies_wait_out_the_players_death_and_think_again_after_a_revive()
    {
        Host host = SlimeHits(out Enemy slime);
        WaitUntil(host, () => Pm().prm.isPlayerDead, 15f);
        Assert.True(Pm().prm.isPlayerDead);
        // the dead panel falls in
        host.Run("wait 1");
        // the source of the last hit, for the game-over text
        Assert.Equal("Slime", Pm().lastHitFrom);

        Assert.Equal("clicked continueWithAdButton", host.Run("click continueWithAdButton"));
        // revived at once, but the slime thinks again only when the count of 3 ends
        host.Run("wait 3.5");
        Assert.Equal(6, Pm().prm.player.health);
        host.Run("wait 1.5");
        Assert.Equal(5, Pm().prm.player.health);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Killed_enemy_leaves_its_drop_and_unlocks_its_bestiary_entry()
    {
        Host host = SlimeHits(out Enemy slime);
        // the drop is rolled at spawn from a clock seed; this one is fixed
        slime.rewardItemId = "potion_hp";

        // a hold attacks the way the player faces: the dagger does 2 of the slime's 4
        host.Run("hold 0.3");
        host.Run("wait 0.3");
        Assert.Equal(2, slime.health);
        Assert.NotNull(slime.healthHUD);

        host.Run("hold 0.3");
        host.Run("wait 0.3");
        Assert.True(slime == null);
        Assert.DoesNotContain(slime, Pm().em.spawnedEnemyList);
        Assert.Equal((int)MapObjectType.item, Pm().mm.map.objects[4, 14]);
        Assert.Equal("potion_hp", Pm().om.GetObjectsFromDic(new MapNode(4, 14)).Single().GetComponent<FieldItem>().itemId);
        Assert.Equal(1, ScoreManager.Instance.scoreData.killScore);
        Assert.Equal(1, RepositoryManager.Instance.GetEnemyHistory("slime"));
        // the unlock pop-up names it
        Assert.Contains("\nSlime\n", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Two_kills_within_three_seconds_make_a_combo()
    {
        Host host = SlimeHits(out Enemy slime);
        host.Run("hold 0.3");
        host.Run("wait 0.3");
        host.Run("hold 0.3");
        host.Run("wait 0.3");

        // to (2,13), under the mushroom of (2,12) (2 health), and hit it
        foreach (string way in new[] { "up", "left", "left", "up" })
        {
            host.Run("swipe " + way);
            host.Run("wait 0.1");
        }
        host.Run("hold 0.3");
        host.Run("wait 0.3");
        Assert.DoesNotContain(Pm().em.spawnedEnemyList, e => e.mapNode.x == 2 && e.mapNode.y == 12);
        Assert.Contains(LanguageManager.Instance.GetTranslate("ui_combo_2"), host.Run("look"));

        // 3 s after the last kill the combo scores 2 x 2 x difficulty 1
        host.Run("wait 3");
        Assert.Equal(2, ScoreManager.Instance.scoreData.killScore);
        Assert.Equal(4, ScoreManager.Instance.scoreData.comboScore);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Boss_death_opens_the_gate_and_adds_ten_kill_score()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host, 2);

        Enemy dragon = Pm().em.spawnedEnemyList.Single(e => e.isBoss);
        Door gate = UnityEngine.Object.FindObjectOfType<Door>();
        Assert.False(gate.isOpen);
        Assert.Equal((int)MapObjectType.nonstandable, Pm().mm.map.objects[4, 2]);
        // the player's bump (Player.Action calls Interaction) leaves the gate shut while the boss lives
        gate.Interaction();
        Assert.False(gate.isOpen);

        // the boss stands behind its guards: the last blow comes straight in
        dragon.TakeDamage(100, Direction.Up, false, "Player");
        host.Run("wait 0.1");

        Assert.True(dragon == null);
        Assert.True(gate.isOpen);
        Assert.Equal((int)MapObjectType.standable, Pm().mm.map.objects[4, 2]);
        Assert.True(Pm().mm.map.walkable[4, 2]);
        Assert.Equal(11, ScoreManager.Instance.scoreData.killScore);
        Assert.Equal(1, RepositoryManager.Instance.GetEnemyHistory("dragon"));
        Assert.Empty(EngineHost.Errors);
    }
}
