// The two test screens, each a scene of its own: "savetest" (SaveTest with SaveManager) and
// "gpgstest" (TestManager with GPGSManager). Their buttons are the placeholders named after the
// fields (saveButton, loadButton, ..., test0, testA, ...); look shows what the screens hold.
using UnityEngine;
using Zentabex;

public static partial class Scenes
{
    public static void RegisterTestScreens()
    {
        EngineHost.RegisterScene("savetest", () =>
        {
            new GameObject("SaveManager").AddComponent<SaveManager>();
            // Its own file, so the number list does not overwrite the run saved in save.data.
            new GameObject("SaveTest").AddComponent<SaveTest>().fileName = "savetest.data";
            Host.ExtraLook = LookSaveTest;
        });

        EngineHost.RegisterScene("gpgstest", () =>
        {
            new GameObject("GPGSManager").AddComponent<GPGSManager>();
            new GameObject("TestManager").AddComponent<TestManager>();
            Host.ExtraLook = () => Object.FindObjectOfType<TestManager>() == null ? null
                : "signed in: " + (Social.localUser.authenticated ? "yes" : "no");
        });
    }

    static string LookSaveTest()
    {
        SaveTest test = Object.FindObjectOfType<SaveTest>();
        if (test == null)
            return null;
        SaveData data = test.saveData;
        return "numbers: " + string.Join(", ", test.integerList) + "\nsave data: "
            + (data == null ? "none" : data.characterId + ", stage " + data.stageNumber + ", health " + data.health);
    }
}
