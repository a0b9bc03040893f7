// The "splash" scene: SplashManager and the DontDestroyOnLoad managers that GameManager.Init sets
// up, each on its own object (a duplicate destroys its object). ScoreManager is in the main scene,
// because its Awake reads playerdb.db, which PatchManager.InitCo makes only after this scene starts.
using UnityEngine;
using Zentabex;

public static partial class Scenes
{
    public static void RegisterSplash()
    {
        EngineHost.RegisterScene("splash", () =>
        {
            Host.ExtraLook = null;
            // a scene-placed string field holds "" (its inspector value), not null; the start
            // items are what every run gives (PlayManager: two potions, two bombs)
            GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
            gm.currentSeed = "";
            gm.startPotionQuantity = 2;
            gm.startBombQuantity = 2;
            new GameObject("PatchManager").AddComponent<PatchManager>();
            new GameObject("RepositoryManager").AddComponent<RepositoryManager>();
            new GameObject("SpriteManager").AddComponent<SpriteManager>();
            new GameObject("CraftManager").AddComponent<CraftManager>();
            new GameObject("MusicManager").AddComponent<MusicManager>();
            new GameObject("SoundManager").AddComponent<SoundManager>();
            new GameObject("LanguageManager").AddComponent<LanguageManager>();
            new GameObject("AdsManager").AddComponent<AdsManager>();
            new GameObject("GPGSManager").AddComponent<GPGSManager>();
            new GameObject("QuestManager").AddComponent<QuestManager>();
            new GameObject("SaveManager").AddComponent<SaveManager>();
            new GameObject("SplashManager").AddComponent<SplashManager>();
        });
    }
}
