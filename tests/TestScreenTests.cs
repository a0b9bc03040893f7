// The two test screens, started by name: savetest (number list, SaveData) and gpgstest (Play Games).
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Zentabex;

public class TestScreenTests
{
    static string Numbers(Host host)
    {
        // Single fails if look shows no numbers line or several.
        return host.Run("look").Split('\n').Single(l => l.StartsWith("numbers:"));
    }

    [Fact]
    public void SaveTest_saves_and_loads_the_number_list()
    {
        string data = TestGame.NewDataPath();
        Host host = TestGame.Boot(data, "savetest");
        for (int i = 0; i < 3; i++)
            host.Run("click addNumberButton");
        host.Run("click removeNumberButton");
        string saved = Numbers(host);
        // Three adds and one remove leave two comma-separated entries.
        Assert.Equal(2, saved.Split(',').Length);

        host.Run("click saveButton");
        host.Run("click addNumberButton");
        // The unsaved add changes the list, so the load below has something to undo.
        Assert.NotEqual(saved, Numbers(host));
        host.Run("click loadButton");
        Assert.Equal(saved, Numbers(host));
        // The two-number list is written to savetest.data as 12 bytes.
        Assert.Equal(12, new FileInfo(Path.Combine(data, "savetest.data")).Length);
        // This screen writes only its own file, never the run's save.data.
        Assert.False(File.Exists(Path.Combine(data, "save.data")));

        host.Run("click loadSaveDataButton");
        // With no save.data, loading SaveData reports none.
        Assert.Contains("save data: none", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SaveTest_load_without_a_file_keeps_the_list()
    {
        Host host = TestGame.Boot(firstScene: "savetest");
        host.Run("click addNumberButton");
        string before = Numbers(host);
        // Loading with no file still accepts the click and leaves the list as it was.
        Assert.Equal("clicked loadButton", host.Run("click loadButton"));
        Assert.Equal(before, Numbers(host));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void GpgsTest_inits_logs_in_reports_and_logs_out()
    {
        Host host = TestGame.Boot(firstScene: "gpgstest");
        host.Run("click test0");
        // test0 makes PlayGamesPlatform the active social platform.
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        host.Run("click testA");
        Assert.Contains("signed in: yes", host.Run("look"));
        Assert.True(GPGSManager.Instance.bLogin);
        host.Run("click testC");
        host.Run("click testB");
        // The report from these clicks is recorded as progress 5.0 on the platform instance.
        Assert.Contains(("ACHIEVEMENT_ID_PLACEHOLDER", 5.0), PlayGamesPlatform.Instance.Progress);
        host.Run("click testD");
        // testD signs out, which look shows.
        Assert.Contains("signed in: no", host.Run("look"));
        Assert.Empty(EngineHost.Errors);
    }
}
