// Shared by the tests: a host on a fresh data folder, and the menu path into a run.
using System;
using System.IO;
using UnityEngine;
using Zentabex;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    public static string NewDataPath()
    {
        return Directory.CreateTempSubdirectory("game-test-").FullName;
    }

    /// <summary>Starts the host on the given data folder (a new empty one by default).</summary>
    public static Host Boot(string dataPath = null, string firstScene = "splash")
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath ?? NewDataPath());
        return new Host(firstScene);
    }

    /// <summary>From the main menu (waiting out the splash first if needed) into a run of the stage on
    /// normal through the menu's buttons; returns once the play scene has loaded.</summary>
    public static void StartRun(Host host, int stage = 1)
    {
        if (EngineHost.ActiveSceneName == "splash")
            host.Run("wait 3");
        // a player past the tutorial: with tutorial status 0 the start button runs the tutorial stage
        GameManager.Instance.SetTutorialStatus(1);
        // a later stage is offered once it has been entered before
        if (stage > 1)
            RepositoryManager.Instance.SetStageHistory(stage, 1);
        host.Run("click StageButton");
        host.Run("click normalButton");
        // stage 1 opens once it has been entered; until then the start stage of normal is 1 anyway
        if (!host.Run("click stage_" + stage).StartsWith("clicked"))
            host.Run("click closeStagePanelButton");
        host.Run("click startButton");
        host.Run("wait 1.2");
    }
}
