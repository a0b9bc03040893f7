// The main menu's panels, settings, coin by ad and back key, driven by its buttons.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Zentabex;

/// <summary>
/// Each test boots to the main menu, drives it by clicking named buttons and pressing keys through
/// the host, and checks MainManager's scene state, the look text, saved prefs and repository
/// values.
/// </summary>
public class MainMenuTests
{
    /// <summary>
    /// Passing the same data path to a second call boots over the first boot's saves. The 3 s wait
    /// passes the splash and reaches the main scene.
    /// </summary>
    static Host Menu(string data = null)
    {
        Host host = TestGame.Boot(data);
        host.Run("wait 3");
        return host;
    }

    static string[] Buttons(Host host)
    {
        // The buttons command lists one clickable button name per line; tests check whether a name
        // is present.
        return host.Run("buttons").Split('\n');
    }

    static MainManager Mam()
    {
        return UnityEngine.Object.FindObjectOfType<MainManager>();
    }

    /// <summary>
    /// Clicking a character only previews its name and start gear; selectedCharacterId stays
    /// zentabex until selectCharacterButton commits the choice and returns home.
    /// </summary>
    [Fact]
    public void Character_panel_selects_a_character_and_its_start_gear()
    {
        Host host = Menu();
        host.Run("click characterSelect");
        Assert.Equal(MainSceneState.character, Mam().mainSceneState);
        Assert.Contains("Zentabex", host.Run("look"));
        Assert.Contains("character_marco", Buttons(host));

        host.Run("click character_marco");
        string look = host.Run("look");
        Assert.Contains("Marco", look);
        Assert.Contains("equipment: item_bow level 1, item_pickaxe level 1, item_leather_armor level 1", look);
        Assert.Equal("zentabex", GameManager.Instance.selectedCharacterId);

        host.Run("click selectCharacterButton");
        Assert.Equal("marco", GameManager.Instance.selectedCharacterId);
        Assert.Equal(MainSceneState.home, Mam().mainSceneState);
        Assert.Contains("equipment: item_bow level 1, item_pickaxe level 1, item_leather_armor level 1", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Stage_panel_saves_the_chosen_start_stage_and_starts_it()
    {
        Host host = Menu();
        // stage 2 entered once on normal: its button opens on normal only
        RepositoryManager.Instance.SetStageHistory(2, 1);
        GameManager.Instance.SetTutorialStatus(1);
        host.Run("click StageButton");
        Assert.Equal(MainSceneState.difficulty, Mam().mainSceneState);
        string[] buttons = Buttons(host);
        Assert.Contains("stage_2", buttons);
        Assert.DoesNotContain("stage_1", buttons);

        Assert.Equal("clicked stage_2", host.Run("click stage_2"));
        // The pref is read with a default of 1, so reading 2 shows that the click wrote it.
        Assert.Equal(2, PlayerPrefs.GetInt("startstage1", 1));
        Assert.Equal(GameDifficulty.normal, GameManager.Instance.GetGameDifficulty());
        Assert.Equal(MainSceneState.home, Mam().mainSceneState);
        Assert.Contains("Stage 2", host.Run("look"));
        Assert.Empty(EngineHost.Errors);

        // The start click then loads the play scene on the saved stage.
        host.Run("click startButton");
        host.Run("wait 1.2");
        Assert.Equal("play", EngineHost.ActiveSceneName);
        Assert.Equal(2, GameManager.Instance.currentStageNumber);
    }

    [Fact]
    public void Locked_difficulty_cannot_be_chosen()
    {
        Host host = Menu();
        host.Run("click StageButton");
        // The nightmare button is listed but refuses the click, and hell is not listed at all; the
        // difficulty stays normal.
        Assert.Equal("nightmareButton cannot be clicked now (disabled or not interactable)", host.Run("click nightmareButton"));
        Assert.DoesNotContain("hellButton", Buttons(host));
        Assert.Equal(GameDifficulty.normal, GameManager.Instance.GetGameDifficulty());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Bestiary_lists_enemies_locked_until_met_with_stars()
    {
        Host host = Menu();
        RepositoryManager.Instance.SetEnemyHistory("slime", 2);
        host.Run("click enemyButton");
        Assert.Equal(MainSceneState.monster, Mam().mainSceneState);
        string look = host.Run("look");
        // The percentages are truncated: 1 of 6 is 16.7 and shows 16, and 2 of 18 is 11.1 and
        // shows 11. Unmet enemies show as ??? and have no button.
        Assert.Contains("Monster Found 1/6 (16%)\nMonster Star 2/18 (11%)", look);
        Assert.Contains("???\nSlime\n???", look);
        string[] buttons = Buttons(host);
        Assert.Contains("enemy_slime", buttons);
        Assert.DoesNotContain("enemy_mushroom", buttons);

        host.Run("click enemy_slime");
        Assert.Contains("Hp - 4\nAttack - 1", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Upgrade_raises_an_item_level_for_its_price()
    {
        Host host = Menu();
        // The ad's 100 coins pay for the upgrades: one at 10 leaves 90. The second takes the
        // dagger to level 3, its maximum, after which its button refuses clicks. The home panel
        // then shows the new level.
        host.Run("click coinWithAdButton");
        host.Run("click upgradePanelButton");
        Assert.Equal(MainSceneState.upgrade, Mam().mainSceneState);
        Assert.Contains("Dagger - Level 1 of 3 - 10\nAxe - Level 1 of 3 - 10", host.Run("look"));

        Assert.Equal("clicked upgrade_dagger", host.Run("click upgrade_dagger"));
        Assert.Equal(2, RepositoryManager.Instance.GetPlayerItemLevel("dagger"));
        Assert.Equal(90, ScoreManager.Instance.GetCoinBalance());
        Assert.Contains("Dagger - Level 2 of 3 - 10", host.Run("look"));
        host.Run("click upgrade_dagger");
        Assert.Equal("upgrade_dagger cannot be clicked now (disabled or not interactable)", host.Run("click upgrade_dagger"));

        host.Run("click upgradeBackButton");
        Assert.Contains("equipment: item_dagger level 3, item_axe level 1", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Upgrade_without_coins_is_refused()
    {
        Host host = Menu();
        host.Run("click upgradePanelButton");
        // With 0 coins the upgrade button is not interactable, so both level and balance stay as
        // they were.
        Assert.Equal("upgrade_axe cannot be clicked now (disabled or not interactable)", host.Run("click upgrade_axe"));
        Assert.Equal(1, RepositoryManager.Instance.GetPlayerItemLevel("axe"));
        Assert.Equal(0, ScoreManager.Instance.GetCoinBalance());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Ad_button_gives_100_coins_once()
    {
        Host host = Menu();
        host.Run("click coinWithAdButton");
        // The ad is shown under the coinWithAd placement, and its button is gone afterwards, so
        // the reward is paid once.
        Assert.Contains("coinWithAd", Advertisement.Shown);
        Assert.Contains("Coin\n100\n", host.Run("look"));
        Assert.DoesNotContain("coinWithAdButton", Buttons(host));

        // an iPhone starts the ads under the iOS game id
        host.Run("platform IPhonePlayer");
        AdsManager.Instance.androidGameId = "android-id";
        AdsManager.Instance.iOSGameId = "ios-id";
        AdsManager.Instance.Init();
        Assert.Equal("ios-id", AdsManager.Instance.gameId);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Rebirth_panel_opens_its_links_and_closes()
    {
        Host host = Menu();
        host.Run("click zentabexRebirthButton");
        Assert.Equal(MainSceneState.doonarebirth, Mam().mainSceneState);
        host.Run("click rebirthStoreButton");
        host.Run("click zentabexGameButton");
        // Each link button opens one URL, so two clicks record two.
        Assert.Equal(2, Application.OpenedUrls.Count);
        host.Run("click closeZentabexRebirthPanelButton");
        Assert.Equal(MainSceneState.home, Mam().mainSceneState);
        Assert.Contains("startButton", Buttons(host));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Settings_change_and_survive_a_restart()
    {
        string data = TestGame.NewDataPath();
        Host host = Menu(data);
        host.Run("click settingButton");
        Assert.Equal(MainSceneState.setting, Mam().mainSceneState);
        host.Run("click languageButton");
        host.Run("click language_korean");
        Assert.Contains("설정\n뒤로\n언어", host.Run("look"));
        host.Run("click controlButton");
        host.Run("click control_dpad");
        foreach (string button in new[] { "qualityButton", "paddingButton", "uiTypeButton", "sfxButton", "musicButton" })
            host.Run("click " + button);
        host.Run("click creditButton");
        Assert.Contains("Zentabex Version", host.Run("look"));

        // The second boot reads the same data path, so the Korean stage title and the chosen
        // settings come back from the saves; one quality click leaves quality level 1, and sound
        // stays off.
        host = Menu(data);
        Assert.Contains("스테이지 1", host.Run("look"));
        host.Run("click settingButton");
        string look = host.Run("look");
        Assert.Contains("품질\n낮음\n사운드\n꺼짐\n조작\n방향 패드\n여백\n켜짐\n화면\n태블릿", look);
        Assert.Equal(ControlType.dpad, GameManager.Instance.GetControlTypeFromPref());
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(SoundManager.Instance.GetSFXState());
        // sound off turned music off too; the music button then turned it back on
        Assert.True(MusicManager.Instance.GetMusicState());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Leaderboard_and_achievement_buttons_show_the_platform_screens()
    {
        Host host = Menu();
        // Console output is captured around the two clicks, and the finally block restores the
        // console even if a click throws. The platform screens write their headings there.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            host.Run("click leaderBoardButton");
            host.Run("click achievementButton");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Leaderboards:", output.ToString());
        Assert.Contains("Achievements:", output.ToString());
        // The active social platform is the Play Games instance.
        Assert.Same(PlayGamesPlatform.Instance, Social.Active);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Escape_closes_each_panel_and_quits_from_the_opening()
    {
        Host host = Menu();
        // Escape on the home screen with no panel open quits the application.
        host.Run("key Escape");
        Assert.True(Application.QuitCalled);

        string[][] panels =
        {
            new[] { "characterSelect", "closeCharacterPanelButton" },
            new[] { "StageButton", "closeStagePanelButton" },
            new[] { "enemyButton", "closeEnemyPanelButton" },
            new[] { "upgradePanelButton", "upgradeBackButton" },
            new[] { "zentabexRebirthButton", "closeZentabexRebirthPanelButton" },
            new[] { "settingButton", "settingBackButton" },
        };
        // Each pair is a panel's open button and its close button. Escape must return to home and
        // remove the close button from the list.
        foreach (string[] panel in panels)
        {
            host.Run("click " + panel[0]);
            Assert.Contains(panel[1], Buttons(host));
            host.Run("key Escape");
            Assert.Equal(MainSceneState.home, Mam().mainSceneState);
            Assert.DoesNotContain(panel[1], Buttons(host));
        }

        // in a settings submenu Escape goes back to the main settings list
        host.Run("click settingButton");
        host.Run("click creditButton");
        host.Run("key Escape");
        Assert.Contains("languageButton", Buttons(host));
        Assert.Equal(MainSceneState.setting, Mam().mainSceneState);
        Assert.Empty(EngineHost.Errors);
    }
}
