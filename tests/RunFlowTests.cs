// The run's flow: stage clears through the town to the final clear, death and revive,
// pause and give up, continue, the tutorial, and the effect scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using Xunit;
using Zentabex;

public class RunFlowTests
{
    /// <summary>
    /// Looks the PlayManager up again on each call, so the helpers never hold a reference from
    /// before a scene load.
    /// </summary>
    static PlayManager Pm()
    {
        return UnityEngine.Object.FindObjectOfType<PlayManager>();
    }

    /// <summary>
    /// Reaches the player through the PlayManager on each call, so it always reflects the current
    /// stage's player.
    /// </summary>
    static Player Player()
    {
        return Pm().prm.player;
    }

    /// <summary>
    /// The cast throws if Social.Active is any other platform; the tests read its Scores and
    /// Progress collections to check leaderboard and achievement reports.
    /// </summary>
    static LocalPlatform Platform()
    {
        return (LocalPlatform)Social.Active;
    }

    /// <summary>
    /// Checks the condition before each 0.1-second wait and stops once it holds, so 5 seconds
    /// allows about 50 waits; a timeout raises no failure, so callers assert the condition
    /// themselves when it matters.
    /// </summary>
    static void WaitUntil(Host host, Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
            host.Run("wait 0.1");
    }

    /// <summary>Arrow keys along the shortest free way to (x, y), round enemies, things, craft items and traps.</summary>
    static void WalkTo(Host host, int x, int y)
    {
        // Each pass rebuilds the path from the current map and takes a single step, so moved
        // enemies and changed objects are seen; after 60 steps the loop ends without failing,
        // leaving later asserts to notice.
        for (int steps = 0; steps < 60 && (Player().mapNode.x, Player().mapNode.y) != (x, y); steps++)
        {
            Map map = Pm().mm.map;
            MapNode start = Player().mapNode;
            // Breadth-first search runs backwards from the target, so each reached cell maps to
            // its neighbour one step nearer the target; the target maps to itself and is never
            // checked for blockers.
            Dictionary<(int, int), (int, int)> from = new Dictionary<(int, int), (int, int)> { [(x, y)] = (x, y) };
            Queue<(int x, int y)> queue = new Queue<(int, int)>(new[] { (x, y) });
            // Stops as soon as the player's cell is reached, because only that entry is read
            // afterwards.
            while (queue.Count > 0 && !from.ContainsKey((start.x, start.y)))
            {
                (int x, int y) cell = queue.Dequeue();
                foreach ((int x, int y) next in new[] { (cell.x, cell.y + 1), (cell.x, cell.y - 1), (cell.x + 1, cell.y), (cell.x - 1, cell.y) })
                {
                    // The player's own cell is exempt from the blocker checks, since the player
                    // stands on it and the search must be able to reach it.
                    bool isStart = next == (start.x, start.y);
                    // Skips cells off the map, already visited, unwalkable, holding an enemy or a
                    // craft item, or holding any object with a Trap component.
                    if (next.x < 0 || next.y < 0 || next.x >= map.width || next.y >= map.height || from.ContainsKey(next)
                        || !isStart && (!map.walkable[next.x, next.y] || map.objects[next.x, next.y] == (int)MapObjectType.enemy
                            || map.objects[next.x, next.y] == (int)MapObjectType.craft
                            || Pm().om.GetObjectsFromDic(new MapNode(next.x, next.y)).Any(o => o != null && o.GetComponent<Trap>() != null)))
                        continue;
                    from[next] = cell;
                    queue.Enqueue(next);
                }
            }
            // Fails when the search runs out of cells without reaching the player, naming both
            // cells.
            Assert.True(from.ContainsKey((start.x, start.y)), $"no way from ({start.x},{start.y}) to ({x},{y})");
            (int x, int y) step = from[(start.x, start.y)];
            // The stored neighbour of the start is the next cell toward the target; for example,
            // start (4,15) with next cell (4,14) has a smaller y, so UpArrow is sent, and row 0 is
            // the top.
            host.Run("key " + (step.x > start.x ? "RightArrow" : step.x < start.x ? "LeftArrow" : step.y < start.y ? "UpArrow" : "DownArrow"));
            // Gives the move time to finish before the next search reads the player's cell.
            host.Run("wait 0.3");
        }
    }

    /// <summary>Up to a cell of the top row, the clear event, and into the next stage.</summary>
    static void ClearStage(Host host, int exitX = 4)
    {
        // The clear event is expected once the player stands on (exitX, 0); column 4 is the
        // default exit.
        WalkTo(host, exitX, 0);
        Assert.True(Pm().clearEvent);
        // Time for the transition into the next stage.
        host.Run("wait 1.5");
    }

    /// <summary>look's map rows, legend and slots.</summary>
    static string Map(Host host)
    {
        string look = host.Run("look");
        // IndexOf("\nstage ") finds the newline before the stage header, and the next newline ends
        // that header, so the result starts at that newline; if the header is missing, the -1 plus
        // 1 makes it cut after the first line instead.
        return look.Substring(look.IndexOf('\n', look.IndexOf("\nstage ") + 1));
    }

    /// <summary>Stage 1 on normal, walked up to (4,15): the slime comes to (4,14), in front, and hits once.</summary>
    static Host SlimeFight()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        WalkTo(host, 4, 15);
        // Waits up to 5 seconds for health to drop below its starting 6.
        WaitUntil(host, () => Player().health < 6, 5f);
        return host;
    }

    [Fact]
    public void Stage_clears_lead_through_the_town_to_stage_2_carrying_health_slots_and_quest()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        // Stage 2 has no entries in its history before the run reaches it.
        Assert.Equal(0, RepositoryManager.Instance.GetStageHistory(2));

        ClearStage(host);
        Assert.Equal(StageType.town, Pm().currentStageData.stageType);
        int health = Player().health;
        // Quest id and value are joined into one string so a single comparison covers both.
        string quest = QuestManager.Instance.questId + QuestManager.Instance.questValue;
        // Single fails if look shows no slots line or several.
        string slots = host.Run("look").Split('\n').Single(l => l.StartsWith("slots:"));

        // The second clear, from the town, leads into stage 2.
        ClearStage(host);
        Assert.Equal(2, Pm().currentStageData.stageNumber);
        Assert.Equal(-99, GameManager.Instance.nextBattleStageNumber);
        Assert.Equal(health, Player().health);
        Assert.Equal(quest, QuestManager.Instance.questId + QuestManager.Instance.questValue);
        // The slots line captured in the town must reappear unchanged in stage 2.
        Assert.Contains(slots, host.Run("look"));
        // Entering stage 2 moves its history from 0 to 1.
        Assert.Equal(1, RepositoryManager.Instance.GetStageHistory(2));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_last_stage_clear_ends_the_run_with_statue_result_best_score_leaderboard_and_achievement()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host, 2);
        // the boss and its guards are far past a starting player: their fights are the enemies' tests
        foreach (Enemy enemy in Pm().em.spawnedEnemyList.ToList())
            enemy.TakeDamage(100, Direction.Up, false, "Player");
        host.Run("wait 0.1");
        int score = ScoreManager.Instance.GetScore();
        Assert.True(score > 0);

        ClearStage(host);
        // The final clear keeps the play scene loaded and shows its result there.
        Assert.Equal("play", EngineHost.ActiveSceneName);
        Assert.True(Pm().isStageCleared);
        // FindObjectsOfTypeAll also finds inactive objects, so the statue counts even if it is
        // hidden.
        Assert.Contains(Resources.FindObjectsOfTypeAll(typeof(GameObject)), o => o.name == "statue(Clone)");
        string look = host.Run("look");
        Assert.Contains(LanguageManager.Instance.GetTranslate("ui_cleargame"), look);
        // Read again because the clear itself may change the score.
        score = ScoreManager.Instance.GetScore();
        Assert.Equal(score, ScoreManager.Instance.GetBestScore());
        Assert.Contains(("LEADERBOARD_ID_DEFAULT", (long)score), Platform().Scores);
        Assert.Contains(("ACHIEVEMENT_ID_NORMAL_CLEAR", 100.0), Platform().Progress);
        Assert.Equal(2, RepositoryManager.Instance.GetStageHistory(1));

        // A successful click answers "clicked " plus the button name.
        Assert.Equal("clicked mainButton", host.Run("click mainButton"));
        host.Run("wait 1.2");
        Assert.Equal("main", EngineHost.ActiveSceneName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_continued_run_cleared_leaves_no_save_to_continue()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host, 2);
        host.Run("key Escape");
        // Giving up from the pause menu writes the save that the continue button then loads.
        host.Run("click giveUpOnPauseButton");
        host.Run("wait 1.2");
        host.Run("click continueButton");
        host.Run("wait 1.2");
        foreach (Enemy enemy in Pm().em.spawnedEnemyList.ToList())
            enemy.TakeDamage(100, Direction.Up, false, "Player");
        host.Run("wait 0.1");

        ClearStage(host);
        Assert.True(Pm().isStageCleared);
        // The final clear removes the save file.
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save.data")));
        host.Run("click mainButton");
        host.Run("wait 1.2");
        // With no save, the menu's continue button is not active.
        Assert.Equal("no active button named continueButton", host.Run("click continueButton"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_first_death_is_revived_by_coins_and_a_second_ends_the_run()
    {
        Host host = TestGame.Boot();
        // Waits out the splash before using the menu.
        host.Run("wait 3");
        // 100 coins through the menu's ad
        host.Run("click coinWithAdButton");
        TestGame.StartRun(host);
        // a saved run, which the game over removes
        host.Run("key Escape");
        host.Run("click giveUpOnPauseButton");
        host.Run("wait 1.2");
        host.Run("click continueButton");
        host.Run("wait 1.2");
        string save = Path.Combine(Application.persistentDataPath, "save.data");
        // The continued run has a save on disk, so its removal at game over can be checked.
        Assert.True(File.Exists(save));

        // a coin first, for the double-coin button
        WalkTo(host, 5, 16);
        WalkTo(host, 4, 15);
        // The slime keeps hitting until the player dies, which may take up to 15 seconds.
        WaitUntil(host, () => Pm().prm.isPlayerDead, 15f);
        Assert.True(Pm().prm.isPlayerDead);
        host.Run("wait 0.5");
        Assert.Contains("\n10\n", host.Run("look"));
        // The pause button is gone while the player is dead.
        Assert.DoesNotContain("pauseButton", host.Run("buttons"));
        Assert.Equal("clicked continueWithCoinButton", host.Run("click continueWithCoinButton"));
        // 100 coins from the ad plus the one picked up, minus 100 for the revive, leaves 1.
        Assert.Equal(1, ScoreManager.Instance.GetCoinBalance());
        Assert.False(Pm().prm.isPlayerDead);
        // The revive restores health to the full 6.
        Assert.Equal(6, Player().health);
        Assert.True(Player().deathRing.gameObject.activeSelf);
        Assert.True(GameManager.Instance.isPlayerRevived);

        // the count of 3, then the enemies think again and the slime kills again
        WaitUntil(host, () => Pm().prm.isPlayerDead, 40f);
        host.Run("wait 1");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Tombstone>());
        Assert.Contains("Killed By : ", host.Run("look"));
        // The second death ends the run and removes the save.
        Assert.False(File.Exists(save));
        int score = ScoreManager.Instance.GetScore();
        Assert.Equal(score, ScoreManager.Instance.GetBestScore());
        Assert.Contains(("LEADERBOARD_ID_DEFAULT", (long)score), Platform().Scores);
        // After a revive has been used, the ad revive button is not offered.
        Assert.DoesNotContain("continueWithAdButton", host.Run("buttons"));

        Assert.Equal("clicked doubleCoinButton", host.Run("click doubleCoinButton"));
        Assert.Contains("doubleCoinWithAd", Advertisement.Shown);
        // Doubling adds the run's coinScore again on top of the 1 left after the revive.
        Assert.Equal(1 + ScoreManager.Instance.scoreData.coinScore, ScoreManager.Instance.GetCoinBalance());
        // The double-coin button works only once.
        Assert.Contains("doubleCoinButton cannot be clicked", host.Run("click doubleCoinButton"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Short_of_coins_at_the_towns_craft_item_the_coin_by_ad_button_pays_100()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        ClearStage(host);
        int coins = ScoreManager.Instance.GetCoinBalance();
        // the wooden shield (15 coins) of (3,4), from below
        WalkTo(host, 3, 5);
        // WalkTo never enters a craft cell, so the player stops below it and this key press moves
        // into the item to open its offer.
        host.Run("key UpArrow");
        host.Run("wait 0.3");
        Assert.Equal("clicked adAndCoinButton", host.Run("click adAndCoinButton"));
        Assert.Contains("coinWithAd", Advertisement.Shown);
        // The ad adds exactly 100 to the balance counted before.
        Assert.Equal(coins + 100, ScoreManager.Instance.GetCoinBalance());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Without_100_coins_the_coin_revive_is_refused_and_the_count_running_out_ends_the_run()
    {
        Host host = SlimeFight();
        // A fresh data folder holds no coins, so the 100-coin revive cannot be paid.
        WaitUntil(host, () => Pm().prm.isPlayerDead, 10f);
        Assert.Contains("cannot be clicked", host.Run("click continueWithCoinButton"));
        Assert.False(GameManager.Instance.isPlayerRevived);

        // 12 seconds outlast the revive count, after which the game-over screen offers the main
        // button.
        host.Run("wait 12");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Tombstone>());
        Assert.Contains("mainButton", host.Run("buttons"));
        Assert.DoesNotContain("gameOverButton", host.Run("buttons"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Escape_and_the_pause_button_pause_a_phone_losing_focus_pauses_and_give_up_saves()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        host.Run("key Escape");
        // Pausing sets the time scale to 0, and resuming sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("resumeButton", host.Run("buttons"));
        Assert.DoesNotContain("pauseButton", host.Run("buttons"));
        host.Run("key Escape");
        Assert.Equal(1, Time.timeScale);
        // The pause and resume buttons take the same path as the Escape key.
        host.Run("click pauseButton");
        host.Run("click resumeButton");
        Assert.True(Pm().isGamePlaying);

        // a desktop keeps running without focus; a phone pauses
        host.Run("focus off");
        Assert.False(Pm().isPaused);
        // After the platform is switched, the same loss of focus pauses the game.
        host.Run("platform Android");
        host.Run("focus off");
        Assert.True(Pm().isPaused);

        host.Run("click giveUpOnPauseButton");
        host.Run("wait 1.2");
        Assert.Equal("main", EngineHost.ActiveSceneName);
        // Leaving for the menu restores the time scale that the pause set to 0.
        Assert.Equal(1, Time.timeScale);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.data")));
        Assert.Contains("continueButton", host.Run("buttons"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Continue_brings_back_the_saved_run()
    {
        Host host = SlimeFight();
        // the dagger takes 2 of the slime's 4
        host.Run("hold 0.3");
        host.Run("wait 0.3");
        // Pauses before capturing state, so nothing changes between the snapshot and giving up.
        host.Run("key Escape");
        string seed = GameManager.Instance.currentSeed;
        string before = Map(host);
        string quest = QuestManager.Instance.questId + QuestManager.Instance.questValue;
        int score = ScoreManager.Instance.GetScore();
        host.Run("click giveUpOnPauseButton");
        host.Run("wait 1.2");

        host.Run("click continueButton");
        host.Run("wait 1.2");
        Assert.Equal(seed, GameManager.Instance.currentSeed);
        // Single requires exactly one enemy at (4,14).
        Enemy slime = Pm().em.spawnedEnemyList.Single(e => e.mapNode.x == 4 && e.mapNode.y == 14);
        // 4 health minus the dagger's 2 leaves the slime at 2.
        Assert.Equal(("slime", 2), (slime.data.enemyId, slime.health));
        // 6 minus the slime's one hit leaves 5.
        Assert.Equal(5, Player().health);
        // map, things, items and slots as saved; the player faces up again
        Assert.Equal(before.Replace('>', '^'), Map(host));
        Assert.Equal(quest, QuestManager.Instance.questId + QuestManager.Instance.questValue);
        Assert.Equal(score, ScoreManager.Instance.GetScore());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Without_a_save_the_menu_offers_no_continue()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        // A fresh data folder has no save, so continue is not active.
        Assert.Equal("no active button named continueButton", host.Run("click continueButton"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_first_start_plays_the_tutorial_with_its_hints_and_its_end_marks_it_done()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        host.Run("click startButton");
        host.Run("wait 1.2");
        // Fresh data keeps tutorial status 0, so the start button runs the tutorial stage.
        Assert.Equal(StageType.tutorial, Pm().currentStageData.stageType);

        WalkTo(host, 4, 8);
        Assert.Contains("hint: tap", host.Run("look"));
        WalkTo(host, 4, 7);
        Assert.Contains("hint: swiperight", host.Run("look"));
        WalkTo(host, 3, 1);
        // Reaching (3,1) sets the tutorial status before the stage is cleared.
        Assert.Equal(1, GameManager.Instance.GetTutorialStatus());
        // The tutorial's exit is in column 3.
        ClearStage(host, 3);
        Assert.Equal(1, Pm().currentStageData.stageNumber);
        // The run starts with the dagger in the weapon slot.
        Assert.Equal("dagger", Pm().prm.weaponSlot.itemId);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_skip_button_marks_the_tutorial_done_and_starts_stage_1()
    {
        Host host = TestGame.Boot();
        host.Run("wait 3");
        host.Run("click startButton");
        host.Run("wait 1.2");
        host.Run("click skipTutorialButton");
        // The status is set at the click itself, before the stage loads.
        Assert.Equal(1, GameManager.Instance.GetTutorialStatus());
        host.Run("wait 1.2");
        Assert.Equal(1, Pm().currentStageData.stageNumber);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Effects_remove_themselves_and_a_lit_shrine_flickers()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        ClearStage(host);
        // the town's shrine, prayed at from below
        WalkTo(host, 7, 7);
        // Moves up into the shrine from (7,7) to pray, which lights its fire.
        host.Run("key UpArrow");
        Light fire = UnityEngine.Object.FindObjectOfType<Shrine>().light;
        Assert.True(fire.gameObject.activeInHierarchy);
        HashSet<float> ranges = new HashSet<float>();
        // Samples the range five times 0.1 seconds apart: a flicker gives more than one distinct
        // value, each within 2 to 3.
        for (int i = 0; i < 5; i++)
        {
            host.Run("wait 0.1");
            ranges.Add(fire.range);
        }
        Assert.True(ranges.Count > 1 && ranges.All(r => r >= 2f && r <= 3f));

        // the dagger's slash, facing down
        host.Run("key DownArrow");
        host.Run("wait 0.3");
        host.Run("hold 0.3");
        host.Run("wait 0.3");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<CFX_AutoDestructShuriken>());
        host.Run("wait 2");
        // Two seconds later the slash effect has destroyed itself.
        Assert.Null(UnityEngine.Object.FindObjectOfType<CFX_AutoDestructShuriken>());
        Assert.Empty(EngineHost.Errors);
    }
}
