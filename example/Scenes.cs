// The scenes the host can load, each registered with EngineHost.RegisterScene.
public static partial class Scenes
{
    /// <summary>Registers every scene and prefab; called once, before the first scene loads.</summary>
    public static void RegisterAll()
    {
        // The scene files (SplashScene.cs, MainScene.cs, PlayScene.cs) and Prefabs.cs register here.
        RegisterSplash();
        RegisterMain();
        RegisterPrefabs();
        RegisterPlay();
        RegisterTestScreens();
    }
}
