// The splash scene boots the managers and loads the main menu; a second start keeps the
// player's progress and skips the first-run branch.
using System.IO;
using UnityEngine;
using Xunit;
using Zentabex;

public class BootTests
{
    [Fact]
    public void Fresh_boot_reaches_the_main_menu_with_zero_coins_and_stage_1()
    {
        string data = TestGame.NewDataPath();
        Host host = TestGame.Boot(data);
        host.Run("wait 2");
        Assert.Equal("splash", EngineHost.ActiveSceneName);
        host.Run("wait 1");

        string look = host.Run("look");
        Assert.StartsWith("scene: main", look);
        Assert.Contains("Coin\n0\n", look);
        Assert.Contains("Stage 1", look);
        Assert.Contains("difficulty: normal", look);
        Assert.Contains("equipment: item_dagger level 1, item_axe level 1", look);
        Assert.True(GameManager.Instance.isInit);
        Assert.Equal(0, PlayerPrefs.GetInt("firstRun", 1));
        Assert.True(File.Exists(Path.Combine(data, "doonadb.db")));
        Assert.True(File.Exists(Path.Combine(data, "playerdb.db")));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Second_start_keeps_progress_and_skips_the_first_run()
    {
        string data = TestGame.NewDataPath();
        Host host = TestGame.Boot(data);
        host.Run("wait 3");
        host.Run("click coinWithAdButton");
        File.Delete(Path.Combine(data, "doonadb.db"));

        // the pref written by the first start is read back, so SplashManager skips FirstRun
        host = TestGame.Boot(data);
        Assert.Equal(0, PlayerPrefs.GetInt("firstRun", 1));
        host.Run("wait 3");
        Assert.Contains("Coin\n100\n", host.Run("look"));
        Assert.True(File.Exists(Path.Combine(data, "doonadb.db")));
        Assert.Empty(EngineHost.Errors);
    }
}
